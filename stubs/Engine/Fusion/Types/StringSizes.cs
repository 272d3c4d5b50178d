// Stand-in for Fusion's string size markers _4, _8, _16, _32 and _64 (the networking engine).
namespace Fusion
{
    /// <summary>
    /// Room for 4 four-byte characters; the size of each marker gives NetworkString its capacity.
    /// </summary>
    public unsafe struct _4
    {
        private fixed int _data[4];
    }

    public unsafe struct _8
    {
        private fixed int _data[8];
    }

    public unsafe struct _16
    {
        private fixed int _data[16];
    }

    public unsafe struct _32
    {
        private fixed int _data[32];
    }

    public unsafe struct _64
    {
        private fixed int _data[64];
    }
}
