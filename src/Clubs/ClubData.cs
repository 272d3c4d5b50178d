/*
 * Stores a club's tag and integer id in a fixed-layout Fusion struct, with the id placed after the
 * tag's reserved bytes.
 */
using System;
using System.Runtime.InteropServices;
using Fusion;

namespace Clubs
{
    [Serializable]
    [StructLayout(LayoutKind.Explicit)]
    public struct ClubData : INetworkStruct
    {
        [FieldOffset(0)] public NetworkString<_8> Tag;
        [FieldOffset(36)] public int Id;
    }
}
