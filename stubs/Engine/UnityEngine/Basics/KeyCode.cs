// Stand-in for the engine's KeyCode (UnityEngine): the keys and mouse buttons Input can be asked about.
namespace UnityEngine
{
    /// <summary>
    /// Character keys carry their ASCII codes (letters the lower-case ones); the others follow from 256.
    /// The example names them in `key KEY down|up` (for example `key W down`, `key Mouse0 up`).
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        Space = 32,
        Alpha0 = 48,
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51,
        Alpha4 = 52,
        Alpha5 = 53,
        Alpha6 = 54,
        Alpha7 = 55,
        Alpha8 = 56,
        Alpha9 = 57,
        A = 97,
        B = 98,
        C = 99,
        D = 100,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        K = 107,
        L = 108,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        S = 115,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 256,
        DownArrow = 257,
        RightArrow = 258,
        LeftArrow = 259,
        LeftShift = 260,
        Mouse0 = 300,
        Mouse1 = 301,
        Mouse2 = 302
    }
}
