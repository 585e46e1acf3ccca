// Stand-in for the Security.FingerPrint machine-fingerprint snippet, which is not in the sources.
// Value() identifies this machine from what it reports (the same value on every call on one machine).
using System;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace Security
{
    public static class FingerPrint
    {
        public static string Value()
        {
            string MachineInfo = Environment.MachineName + "|" + Environment.ProcessorCount + "|" +
                RuntimeInformation.OSDescription + "|" + RuntimeInformation.OSArchitecture;

            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(MachineInfo)));
        }
    }
}
