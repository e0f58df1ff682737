// Replacement of the framework's settings reader (Manager), string decryption (Cryptography) and return
// constants (CConstants). Settings live in an XML file: <root><SECTION><KEY>value</KEY></SECTION></root>.
// Encrypted values are Base64 of a 16-byte IV followed by AES-256-CBC (PKCS7) cipher text.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Shared
{
    public static class CConstants
    {
        public const int SUCCESS = 1;
        public const int FAILURE = -1;
    }

    public static class Manager
    {
        /// <summary>Reads SECTION/KEY of the settings file; FAILURE when the file or the key is missing.</summary>
        public static int ReadData(string vsSection, string vsKey, ref string rsValue, string vsConfigPath, ref string rsErr)
        {
            try
            {
                XmlDocument oDoc = new XmlDocument();
                oDoc.Load(vsConfigPath);
                XmlNode oNode = oDoc.DocumentElement.SelectSingleNode(vsSection + "/" + vsKey);
                if (oNode == null)
                {
                    rsErr = vsSection + "/" + vsKey + " is missing in " + vsConfigPath;
                    return CConstants.FAILURE;
                }
                rsValue = oNode.InnerText;
                return CConstants.SUCCESS;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return CConstants.FAILURE;
            }
        }
    }

    public static class Cryptography
    {
        private static readonly byte[] Key = SHA256.Create().ComputeHash(Encoding.UTF8.GetBytes("WrenchConfig"));

        /// <summary>Decrypts a settings value; an empty value stays empty.</summary>
        public static int Decrypt_String(string vsCipher, ref string rsPlain, ref string rsErr)
        {
            try
            {
                if (string.IsNullOrEmpty(vsCipher)) { rsPlain = ""; return CConstants.SUCCESS; }
                byte[] abData = Convert.FromBase64String(vsCipher.Trim());
                using (Aes oAes = Aes.Create())
                {
                    oAes.Key = Key;
                    byte[] abIV = new byte[16];
                    Array.Copy(abData, abIV, 16);
                    oAes.IV = abIV;
                    using (ICryptoTransform oDec = oAes.CreateDecryptor())
                        rsPlain = Encoding.UTF8.GetString(oDec.TransformFinalBlock(abData, 16, abData.Length - 16));
                }
                return CConstants.SUCCESS;
            }
            catch (Exception eX)
            {
                rsErr = eX.Message;
                return CConstants.FAILURE;
            }
        }
    }
}
