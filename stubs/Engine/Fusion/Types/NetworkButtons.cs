// Stand-in for Fusion's NetworkButtons (the networking engine).
using System;

namespace Fusion
{
    /// <summary>
    /// Up to 32 buttons held as the bits of one int: button n is bit n.
    /// </summary>
    public struct NetworkButtons : IEquatable<NetworkButtons>
    {
        private int _bits;

        public void Set(int button, bool state)
        {
            int mask = Mask(button);
            if (state)
            {
                _bits |= mask;
            }
            else
            {
                _bits &= ~mask;
            }
        }

        public bool IsSet(int button)
        {
            return (_bits & Mask(button)) != 0;
        }

        public bool WasPressed(NetworkButtons previous, int button)
        {
            return IsSet(button) && !previous.IsSet(button);
        }

        public bool WasPressed<T>(NetworkButtons previous, T button) where T : struct, Enum
        {
            return WasPressed(previous, ToIndex(button));
        }

        public bool Equals(NetworkButtons other)
        {
            return _bits == other._bits;
        }

        public override bool Equals(object obj)
        {
            return obj is NetworkButtons other && Equals(other);
        }

        public override int GetHashCode()
        {
            return _bits;
        }

        private static int Mask(int button)
        {
            if (button < 0 || button > 31)
            {
                throw new ArgumentOutOfRangeException(nameof(button), button, "NetworkButtons holds buttons 0 to 31.");
            }

            return 1 << button;
        }

        private static int ToIndex<T>(T button) where T : struct, Enum
        {
            return Convert.ToInt32(button);
        }
    }
}
