/*
 * Wraps RSACryptoServiceProvider to encrypt a UTF-8 string to Base64 with a public key and to
 * decrypt it with a private key, each given as an XML key string. password2 is ignored by both
 * methods.
 */
using System.Security.Cryptography;
using System.Text;
using BraroNia.Services.Core.Libs;
using UnityEngine.Scripting;

namespace BraroNia.Services.Accounts.Utils
{
    /// <summary>
    ///     RSACrypt
    /// </summary>
    [Preserve]
    public class RSACrypt : Singleton<RSACrypt>, ICrypt
    {
        [Preserve]
        public RSACrypt()
        {
        }

        public string Encrypt(string content, string xmlPublicKey, string password2="")
        {
            var result = string.Empty;

            using (var rsaCsp = new RSACryptoServiceProvider())
            {
                rsaCsp.FromXmlString(xmlPublicKey);
                // false selects PKCS#1 v1.5 padding, which caps the plaintext at the key's byte
                // length minus 11, for example 245 UTF-8 bytes for a 2048-bit key. Errors from a
                // bad key or oversize content reach the caller.
                result = System.Convert.ToBase64String(rsaCsp.Encrypt(Encoding.UTF8.GetBytes(content), false));
            }

            return result;
        }

        public string Decrypt(string content, string xmlPrivateKey, string password2="")
        {
            var result = string.Empty;

            // 解密
            using (var rsaCsp = new RSACryptoServiceProvider())
            {
                rsaCsp.FromXmlString(xmlPrivateKey);
                // 解密
                var deRSABytes = rsaCsp.Decrypt(System.Convert.FromBase64String(content), false);

                result = Encoding.UTF8.GetString(deRSABytes);
            }

            return result;
        }
    }
}
