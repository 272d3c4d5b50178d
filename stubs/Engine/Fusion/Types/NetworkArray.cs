// Stand-in for Fusion's NetworkArray (the networking engine).
using System;

namespace Fusion
{
    /// <summary>
    /// A fixed number of networked slots. The struct only refers to its storage, so every copy
    /// (such as the value a [Networked] property returns) reads and writes the same slots.
    /// </summary>
    public readonly struct NetworkArray<T>
    {
        private readonly T[] _items;

        /// <summary>
        /// Made by the runner for each [Networked, Capacity(n)] property.
        /// </summary>
        public NetworkArray(int length)
        {
            if (length < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(length), length, "A NetworkArray cannot have a negative length.");
            }

            _items = new T[length];
        }

        /// <summary>
        /// The number of slots; an array that was never given storage has none.
        /// </summary>
        public int Length => _items == null ? 0 : _items.Length;

        public T Get(int index)
        {
            CheckIndex(index);
            return _items[index];
        }

        public void Set(int index, T value)
        {
            CheckIndex(index);
            _items[index] = value;
        }

        private void CheckIndex(int index)
        {
            if (index < 0 || index >= Length)
            {
                throw new IndexOutOfRangeException($"Index {index} is outside the NetworkArray of {Length} slots.");
            }
        }
    }
}
