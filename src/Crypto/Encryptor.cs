using System.IO;
using System.Security.Cryptography;
using System.Text;
using Torvitor.Properties;
using Torvitor.Util;

namespace Torvitor.Crypto
{
    /// <summary>
    /// Encrypts word lists the way DictionaryInfo.GetDecryptedDictionaryStream decrypts them:
    /// TripleDES, ECB, PKCS7, with the file format's key.
    /// </summary>
    public static class Encryptor
    {
        public static byte[] EncryptData(string content)
        {
            byte[] plainBytes = Encoding.UTF8.GetBytes(content);

            using (TripleDES tdes = TripleDES.Create())
            {
                tdes.Key = Resources.Key;
                tdes.IV = Resources.IV;
                tdes.Mode = CipherMode.ECB;
                tdes.Padding = PaddingMode.PKCS7;

                using (ICryptoTransform encTransform = tdes.CreateEncryptor())
                {
                    return encTransform.TransformFinalBlock(plainBytes, 0, plainBytes.Length);
                }
            }
        }

        /// <summary>
        /// The stream is left positioned at its end.
        /// </summary>
        public static MemoryStream GetDecryptedDictionaryStream(string filepath)
        {
            return new DictionaryInfo().GetDecryptedDictionaryStream(filepath);
        }
    }
}
