/*
 * Holds club identity as a fixed-layout Fusion network struct: two integer ids, then a short tag
 * and a longer name, each sized by its type parameter.
 */
using System;
using System.Runtime.InteropServices;
using Fusion;

namespace CharacterLogic.NetworkedData
{
    [Serializable]
    [StructLayout(LayoutKind.Explicit)]
    public struct NetworkedClubData : INetworkStruct
    {
        [FieldOffset(0)] public int ClubId;
        [FieldOffset(4)] public int ChatRoomId;
        /// <summary>
        /// Offsets are set by hand, so resizing a string means shifting every later offset to avoid
        /// overlap.
        /// </summary>
        [FieldOffset(8)] public NetworkString<_4> ClubTag;
        [FieldOffset(28)] public NetworkString<_32> ClubName;
    }
}
