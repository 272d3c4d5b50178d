/*
 * Plain mutable data record holding a position, normal, tangent, colour, Posl and Posr points, and
 * an integer LastIndex.
 */
using UnityEngine;

namespace Zaldetix
{
    public class SkidMarkSection
    {
        public Vector3 Pos = Vector3.zero;
        public Vector3 Normal = Vector3.zero;
        public Vector4 Tangent = Vector4.zero;
        public Color32 Colour;
        public Vector3 Posl = Vector3.zero;
        public Vector3 Posr = Vector3.zero;
        public int LastIndex;
    }
}
