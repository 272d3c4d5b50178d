// Stand-in for Fusion's PlayerRef (the networking engine).
using System;

namespace Fusion
{
    /// <summary>
    /// Names one player of a session; the default value is None.
    /// </summary>
    public readonly struct PlayerRef : IEquatable<PlayerRef>
    {
        // The player's index plus one, so that the default value (0) means no player.
        private readonly int _raw;

        private PlayerRef(int raw)
        {
            _raw = raw;
        }

        public static PlayerRef None => default;

        public static PlayerRef FromIndex(int index)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(index), index, "A player index is 0 or more.");
            }

            return new PlayerRef(index + 1);
        }

        /// <summary>
        /// The player's index; -1 for None.
        /// </summary>
        public int PlayerId => _raw - 1;

        public bool IsNone => _raw == 0;

        public bool Equals(PlayerRef other)
        {
            return _raw == other._raw;
        }

        public override bool Equals(object obj)
        {
            return obj is PlayerRef other && Equals(other);
        }

        public override int GetHashCode()
        {
            return _raw;
        }

        public static bool operator ==(PlayerRef left, PlayerRef right)
        {
            return left._raw == right._raw;
        }

        public static bool operator !=(PlayerRef left, PlayerRef right)
        {
            return left._raw != right._raw;
        }

        public override string ToString()
        {
            return IsNone ? "[Player:None]" : $"[Player:{PlayerId}]";
        }
    }
}
