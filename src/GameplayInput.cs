/*
 * Packs player input into a fixed-layout Fusion input struct: a world-space move direction, a look
 * delta, steer, acceleration and handbrake values, and a button set.
 */
using System.Runtime.InteropServices;
using Fusion;
using UnityEngine;

[StructLayout(LayoutKind.Explicit)]
public struct GameplayInput : INetworkInput
{
    [FieldOffset(0)] public Vector3 MoveDirectionWorldSpace;
    /// <summary>
    /// Offset 12 follows the Vector3's three 4-byte floats, and this Vector2's 8 bytes put
    /// SteerInput at 20.
    /// </summary>
    [FieldOffset(12)] public Vector2 LookRotationDelta;
    [FieldOffset(20)] public float SteerInput;
    [FieldOffset(24)] public float AccelerationInput;
    [FieldOffset(28)] public float HandbrakeInput;
    [FieldOffset(32)] public NetworkButtons Actions;
}
