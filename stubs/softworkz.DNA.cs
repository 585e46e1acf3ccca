// Stand-in for the software DNA licensing SDK's C# wrapper (softworkz.DNA), which can't be had here.
// It stands in for a licence server that can't be reached, so it always refuses: every validation, evaluation,
// query, activation, reactivation and send answers NoConnection (1), which the calling code treats as a refusal;
// DNA_Param gives no activation code. Only MD5File does its real work.
using System;
using System.IO;
using System.Security.Cryptography;

namespace softworkz
{
    public static class DNA
    {
        private const int NoConnection = 1;

        public static void DNA_SetLanguage(int language) { }

        public static int DNA_Validate(string productKey) { return NoConnection; }

        public static int DNA_ProtectionOK(string productKey, int effPeriod, int serialNumber) { return NoConnection; }

        public static int DNA_Query(string productKey, string activationCode) { return NoConnection; }

        public static int DNA_Activate(string productKey, string activationCode, string password, string email) { return NoConnection; }

        public static int DNA_EvaluateNow(string productKey) { return NoConnection; }

        public static int DNA_SendPassword(string productKey, string activationCode) { return NoConnection; }

        public static int DNA_Reactivate(string productKey, string activationCode, string oldPassword, string newPassword) { return NoConnection; }

        public static int DNA_SendEvalCode(string productKey, string email, int option) { return NoConnection; }

        public static string DNA_Param(string name) { return ""; }

        // The MD5 of the named file as hex, "" when the file is absent.
        public static string MD5File(string fileName)
        {
            if (!File.Exists(fileName)) return "";

            using (FileStream stream = File.OpenRead(fileName))
            {
                return Convert.ToHexString(MD5.HashData(stream)).ToLowerInvariant();
            }
        }
    }
}
