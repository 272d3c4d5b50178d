// Stand-in for Fusion's string size markers _4, _8, _16, _32 and _64 (the networking engine).
namespace Fusion
{
    /// <summary>
    /// Room for 4 four-byte characters; its size (16 bytes) gives NetworkString its capacity.
    /// </summary>
    public unsafe struct _4
    {
        private fixed int _data[4];
    }

    /// <summary>
    /// Room for 8 four-byte characters (32 bytes).
    /// </summary>
    public unsafe struct _8
    {
        private fixed int _data[8];
    }

    /// <summary>
    /// Room for 16 four-byte characters (64 bytes).
    /// </summary>
    public unsafe struct _16
    {
        private fixed int _data[16];
    }

    /// <summary>
    /// Room for 32 four-byte characters (128 bytes).
    /// </summary>
    public unsafe struct _32
    {
        private fixed int _data[32];
    }

    /// <summary>
    /// Room for 64 four-byte characters (256 bytes).
    /// </summary>
    public unsafe struct _64
    {
        private fixed int _data[64];
    }
}
