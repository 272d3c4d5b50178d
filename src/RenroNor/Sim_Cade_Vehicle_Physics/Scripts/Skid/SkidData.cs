/*
 * Networked snapshot of one wheel's skid: amount, contact point and surface normal.
 */
using System.Runtime.InteropServices;
using Fusion;
using UnityEngine;

namespace RenroNor.Sim_Cade_Vehicle_Physics.Scripts.Skid
{   
    /// <summary>
    /// Offsets follow the field sizes: a 4-byte float at 0, then 12-byte vectors at 4 and 16, so
    /// fields never overlap.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    [System.Serializable]
    public struct SkidData :INetworkStruct
    {
        [FieldOffset(0)]public float Total;
        [FieldOffset(4)]public Vector3 Point;
        [FieldOffset(16)]public Vector3 Normal;

        public SkidData(float total, Vector3 point, Vector3 normal)
        {
            Total = total;
            Point = point;
            Normal = normal;
        }
    }
}
