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
        /// The SHA-1 of the machine and user names, so the same on every run.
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
