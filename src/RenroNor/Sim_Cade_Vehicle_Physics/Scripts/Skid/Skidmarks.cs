/*
 * Keeps the skid marks of a car's wheels as a ring of mark sections, the oldest reused once the
 * ring is full. Each section joins the wheel's previous one into a trail: its edges lie half the
 * mark width to either side, across the direction of travel, and its alpha follows the skid
 * intensity.
 */
using UnityEngine;
using Zaldetix;

namespace RenroNor.Sim_Cade_Vehicle_Physics.Scripts.Skid
{
    public class Skidmarks : MonoBehaviour
    {
        [SerializeField] private int _maxMarks = 1024;
        /// <summary>
        /// A point closer than this to the trail's last section adds nothing, so a wheel spinning
        /// in place does not fill the ring.
        /// </summary>
        [SerializeField] private float _minDistance = 0.1f;

        private SkidMarkSection[] _sections;
        private int _nextIndex;
        private float _width;

        private void Awake()
        {
            _sections = new SkidMarkSection[_maxMarks];
        }

        public void SetWidth(float width)
        {
            _width = width;
        }

        public SkidMarkSection GetSection(int index) => _sections[index];

        /// <summary>
        /// Returns the index of the new section, which the wheel passes back as lastIndex to
        /// continue its trail; -1 starts a new trail, whose first section has no direction yet and
        /// so keeps both edges at the point.
        /// </summary>
        public int AddSkidMark(Vector3 point, Vector3 normal, float intensity, int lastIndex)
        {
            SkidMarkSection last = lastIndex == -1 ? null : _sections[lastIndex];
            if (last != null && Vector3.Distance(point, last.Pos) < _minDistance)
                return lastIndex;

            var section = new SkidMarkSection
            {
                Pos = point,
                Normal = normal,
                Colour = new Color32(0, 0, 0, (byte)(Mathf.Clamp01(intensity) * 255)),
                Posl = point,
                Posr = point,
                LastIndex = lastIndex
            };

            if (last != null)
            {
                // Crossing the direction of travel with the surface normal points to the left.
                Vector3 across = Vector3.Cross(point - last.Pos, normal).normalized * (_width / 2);
                section.Posl = point + across;
                section.Posr = point - across;
            }

            int index = _nextIndex;
            _sections[index] = section;
            _nextIndex = (_nextIndex + 1) % _maxMarks;
            return index;
        }
    }
}
