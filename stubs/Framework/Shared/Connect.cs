// Replacement of the framework's settings reader, string decryption and return constants (Shared).
using System;

namespace Shared
{
    public static class CConstants
    {
        public const int SUCCESS = 1;
        public const int FAILURE = -1;
    }

    public static class Manager
    {
        public static int ReadData(string vsSection, string vsKey, ref string rsValue, string vsConfigPath, ref string rsErr) { throw new NotImplementedException(); }
    }

    public static class Cryptography
    {
        public static int Decrypt_String(string vsCipher, ref string rsPlain, ref string rsErr) { throw new NotImplementedException(); }
    }
}
