// Stand-in for the engine's KeyCode (UnityEngine): the keys and mouse buttons Input can be asked about.
namespace UnityEngine
{
    /// <summary>
    /// The example names them in `key KEY down|up` (for example `key W down`, `key Mouse0 up`).
    /// </summary>
    public enum KeyCode
    {
        Space = 32,
        A = 97,
        D = 100,
        S = 115,
        W = 119,
        UpArrow = 256,
        DownArrow = 257,
        RightArrow = 258,
        LeftArrow = 259,
        Mouse0 = 300
    }
}
