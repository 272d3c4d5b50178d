// Stand-in for Fusion's NetworkString (the networking engine).
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Fusion
{
    /// <summary>
    /// A fixed-size string held inline: an int length, then one code point in four bytes per
    /// character; TSize (_4 ... _64) is the storage and fixes the capacity. Longer strings are cut.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct NetworkString<TSize> : IEquatable<NetworkString<TSize>>
        where TSize : unmanaged
    {
        private int _length;
        private TSize _data;

        private static int Capacity => sizeof(TSize) / sizeof(int);

        public static implicit operator NetworkString<TSize>(string value)
        {
            NetworkString<TSize> result = default;
            if (value == null)
            {
                return result;
            }

            int* chars = (int*)&result._data;
            int capacity = Capacity;
            int count = 0;
            foreach (Rune rune in value.EnumerateRunes())
            {
                if (count == capacity)
                {
                    break;
                }

                chars[count] = rune.Value;
                count++;
            }

            result._length = count;
            return result;
        }

        public static implicit operator string(NetworkString<TSize> value)
        {
            return value.ToString();
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder(_length);
            fixed (TSize* data = &_data)
            {
                int* chars = (int*)data;
                for (int i = 0; i < _length; i++)
                {
                    builder.Append(char.ConvertFromUtf32(chars[i]));
                }
            }

            return builder.ToString();
        }

        public bool Equals(NetworkString<TSize> other)
        {
            if (_length != other._length)
            {
                return false;
            }

            fixed (TSize* data = &_data)
            {
                int* mine = (int*)data;
                int* theirs = (int*)&other._data;
                for (int i = 0; i < _length; i++)
                {
                    if (mine[i] != theirs[i])
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        public override bool Equals(object obj)
        {
            if (obj is NetworkString<TSize> other)
            {
                return Equals(other);
            }

            if (obj is string text)
            {
                return string.Equals(ToString(), text, StringComparison.Ordinal);
            }

            return false;
        }

        public override int GetHashCode()
        {
            HashCode hash = new HashCode();
            hash.Add(_length);
            fixed (TSize* data = &_data)
            {
                int* chars = (int*)data;
                for (int i = 0; i < _length; i++)
                {
                    hash.Add(chars[i]);
                }
            }

            return hash.ToHashCode();
        }

        public static bool operator ==(NetworkString<TSize> left, NetworkString<TSize> right)
        {
            return left.Equals(right);
        }

        public static bool operator !=(NetworkString<TSize> left, NetworkString<TSize> right)
        {
            return !left.Equals(right);
        }

        /// <summary>
        /// Compares the held text with a string as it is, so a string longer than the capacity is
        /// never equal. A null string equals nothing.
        /// </summary>
        public static bool operator ==(NetworkString<TSize> left, string right)
        {
            return right != null && string.Equals(left.ToString(), right, StringComparison.Ordinal);
        }

        public static bool operator !=(NetworkString<TSize> left, string right)
        {
            return !(left == right);
        }
    }
}
