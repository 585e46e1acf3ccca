// Stand-in for the SharpAESCrypt library (AES Crypt file encryption), which no package registry serves here.
// Own code: password-based AES-256 encryption of one stream into another. The key is derived from the password
// with PBKDF2 and a random salt; salt, random IV, cipher text and an HMAC-SHA256 over them are kept in the output,
// so Decrypt with a wrong password or damaged data throws instead of writing garbage.
using System.IO;
using System.Security.Cryptography;

namespace SharpAESCrypt
{
    public static class SharpAESCrypt
    {
        private const int SaltSize = 16;
        private const int IVSize = 16;
        private const int MacSize = 32;
        private const int Iterations = 100000;

        public static void Encrypt(string password, Stream input, Stream output)
        {
            byte[] Salt = RandomNumberGenerator.GetBytes(SaltSize);
            byte[] Key = DeriveKey(password, Salt);

            using (Aes aes = Aes.Create())
            {
                aes.Key = Key[..32];
                aes.GenerateIV();
                byte[] CipherText = aes.EncryptCbc(ReadAll(input), aes.IV);
                byte[] Body = [.. Salt, .. aes.IV, .. CipherText];
                // Unlike SharpAESCrypt, which writes and reads the AES Crypt file format with its
                // header, this stub writes its own layout, so neither can read the other's files.
                output.Write([.. Body, .. HMACSHA256.HashData(Key[32..], Body)]);
            }
        }

        public static void Decrypt(string password, Stream input, Stream output)
        {
            byte[] Content = ReadAll(input);
            if (Content.Length < SaltSize + IVSize + MacSize) throw new CryptographicException("The data is not encrypted data.");

            byte[] Body = Content[..^MacSize];
            byte[] Key = DeriveKey(password, Body[..SaltSize]);

            if (!CryptographicOperations.FixedTimeEquals(HMACSHA256.HashData(Key[32..], Body), Content[^MacSize..]))
                throw new CryptographicException("Invalid password or damaged data.");

            using (Aes aes = Aes.Create())
            {
                aes.Key = Key[..32];
                output.Write(aes.DecryptCbc(Body[(SaltSize + IVSize)..], Body[SaltSize..(SaltSize + IVSize)]));
            }
        }

        private static byte[] ReadAll(Stream input)
        {
            MemoryStream Content = new MemoryStream();
            input.CopyTo(Content);
            return Content.ToArray();
        }

        // 32 bytes of AES key followed by 32 bytes of HMAC key.
        private static byte[] DeriveKey(string password, byte[] salt)
        {
            return Rfc2898DeriveBytes.Pbkdf2(password ?? "", salt, Iterations, HashAlgorithmName.SHA256, 64);
        }
    }
}
