/*
 * Encrypts a string with DES, using the provider's default CBC mode and PKCS7 padding, and returns
 * Base64; Decrypt reverses that. Both methods build the 8-byte key from password and the 8-byte IV
 * from password2 in the same way. Decryption therefore succeeds only with the same two strings
 * that were used to encrypt. The class derives from Singleton<DESCrypt> and keeps its constructor
 * private.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using BraroNia.Services.Core.Libs;
using UnityEngine.Scripting;

namespace BraroNia.Services.Accounts.Utils
{
    /// <summary>
    ///     DES加解密
    /// </summary>
    [Preserve]
    public class DESCrypt : Singleton<DESCrypt>, ICrypt
    {
        /// <summary>
        /// [Preserve] stops Unity's code stripping from removing this constructor.
        /// </summary>
        [Preserve]
        private DESCrypt()
        {
        }

        /// <summary>
        /// 加密
        /// </summary>
        public string Encrypt(string cleartext, string password, string password2 = "")
        {
            // Key and IV are fixed 8-char buffers: longer input is cut to its first 8 chars, and
            // shorter input fills only the leading slots. For example, password "abcdefghij" gives
            // key chars a through h. ASCII encoding later turns any non-ASCII char into '?'.
            var key = new char[8];
            if (password.Length > 8)
            {
                password = password.Remove(8);
            }

            password.CopyTo(0, key, 0, password.Length);

            var vector = new char[8];
            if (password2.Length > 8)
            {
                password2 = password2.Remove(8);
            }

            password2.CopyTo(0, vector, 0, password2.Length);


            // A null cleartext yields an empty string rather than an encrypted value.
            if (cleartext == null)
            {
                return string.Empty;
            }

            SymmetricAlgorithm provider = new DESCryptoServiceProvider();
            provider.Key = Encoding.ASCII.GetBytes(key);
            provider.IV = Encoding.ASCII.GetBytes(vector);

            var stream = new MemoryStream();
            var cryptoStream = new CryptoStream(stream, provider.CreateEncryptor(), CryptoStreamMode.Write);
            var writer = new StreamWriter(cryptoStream);
            writer.Write(cleartext);
            // Disposing the writer flushes its buffer and finalizes the CryptoStream, which writes
            // the last padded block. ToArray must come after this or the output is cut short.
            // MemoryStream.ToArray still works after the stream is closed.
            writer.Dispose();
            cryptoStream.Dispose();
            var buffer = stream.ToArray();
            stream.Dispose();
            provider.Clear();

            return Convert.ToBase64String(buffer);
        }

        /// <summary>
        /// 解密
        /// </summary>
        public string Decrypt(string ciphertext, string password, string password2 = "")
        {
            var cleartext = string.Empty;
            try
            {
                var key = new char[8];
                if (password.Length > 8)
                {
                    password = password.Remove(8);
                }

                password.CopyTo(0, key, 0, password.Length);

                var vector = new char[8];
                if (password2.Length > 8)
                {
                    password2 = password2.Remove(8);
                }

                password2.CopyTo(0, vector, 0, password2.Length);

                if (ciphertext == null)
                {
                    return cleartext;
                }

                SymmetricAlgorithm provider = new DESCryptoServiceProvider();
                provider.Key = Encoding.ASCII.GetBytes(key);
                provider.IV = Encoding.ASCII.GetBytes(vector);
                // Invalid Base64, a wrong key or IV, or bad padding all end in the catch below.
                var buffer = Convert.FromBase64String(ciphertext);
                var stream = new MemoryStream(buffer);
                var cryptoStream = new CryptoStream(stream, provider.CreateDecryptor(), CryptoStreamMode.Read);
                var reader = new StreamReader(cryptoStream);
                cleartext = reader.ReadToEnd();
                reader.Dispose();
                cryptoStream.Dispose();
                stream.Dispose();
                provider.Clear();
            }
            catch (Exception e)
            {
                LogHelper.Instance.LogError("Decrypt err " + e);
                // The caller sees only a SystemException with a fixed message; the original
                // exception text appears only in the log.
                throw new SystemException("密钥错误,数据包解密失败.");
            }

            return cleartext;
        }
    }
}
