/*
 * XORs each UTF-8 byte of the input with a value derived from its index and with a repeating
 * password character. Encrypt and Decrypt apply the identical byte transform.
 */
using System.Text;
using BraroNia.Services.Core.Libs;
using UnityEngine.Scripting;

namespace BraroNia.Services.Accounts.Utils
{

    [Preserve]
    public class XORCrypt : Singleton<XORCrypt>, ICrypt
    {
        [Preserve]
        private XORCrypt()
        {
        }

        public string Encrypt(string clearText, string password, string password2="")
        {
            var bytedtext = Encoding.UTF8.GetBytes(clearText);

            for (uint i = 0; i < bytedtext.Length; i++)
            {

                // For index i, the index part is ((i % 5) * (i % 15)) % 92, so i = 7 gives 2 * 7 =
                // 14. The password char at i modulo the password length is XORed in as well, and
                // only the low byte survives the cast.
                bytedtext[i] = (byte)(bytedtext[i] ^ (i % 5 * (i % 15) % (92)) ^ password[(int)i % password.Length]);
            }

            return Encoding.UTF8.GetString(bytedtext);
        }

        public string Decrypt(string cypherText, string password, string password2="")
        {
            var bytedtext = Encoding.UTF8.GetBytes(cypherText);

            for (uint i = 0; i < bytedtext.Length; i++)
            {
                bytedtext[i] = (byte)(bytedtext[i] ^ (i % 5 * (i % 15) % 92) ^ password[(int)i % password.Length]);
            }

            return Encoding.UTF8.GetString(bytedtext);
        }
    }
}
