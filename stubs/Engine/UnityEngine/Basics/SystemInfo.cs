// Stand-in for the engine's SystemInfo (UnityEngine): facts about the device.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string _deviceUniqueIdentifier;

        /// <summary>
        /// The same on every run on one machine for one user: the SHA-1 of the machine name and the
        /// user name, as 40 lower-case hex digits.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_deviceUniqueIdentifier == null)
                {
                    byte[] source = Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName);
                    _deviceUniqueIdentifier = Convert.ToHexString(SHA1.HashData(source)).ToLowerInvariant();
                }

                return _deviceUniqueIdentifier;
            }
        }
    }
}
