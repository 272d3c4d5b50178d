/*
 * Builds random strings by Base64-encoding cryptographic random bytes and cutting the result down
 * to the wanted length.
 */
using System;
using System.Security.Cryptography;
using Fusion;

namespace Extensions
{
    public class Utils
    {
        public static string GenerateRandomHashString(int length)
        {
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                byte[] randomBytes = new byte[length];
                rng.GetBytes(randomBytes);

                // n bytes encode to 4·ceil(n/3) characters, which is never fewer than n, so the
                // cut always fits. The result can contain '+', '/' and '='.
                return Convert.ToBase64String(randomBytes).Substring(0, length);
            }
        }

        public static NetworkString<_16> RandomRoomName()
        {
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
            {
                byte[] randomBytes = new byte[16];
                rng.GetBytes(randomBytes);

                // 16 bytes encode to 24 characters, which are cut to 16 to fill
                // NetworkString<_16>.
                return Convert.ToBase64String(randomBytes).Substring(0, 16);
            }
        }
    }
}
