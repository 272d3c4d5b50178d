/*
 * Turns a wheel's skid value, set from outside, into skid marks, tyre smoke and sound.
 */
using UnityEngine;

namespace RenroNor.Sim_Cade_Vehicle_Physics.Scripts.Skid
{
    public class WheelSkid : MonoBehaviour
    {
        private const float MaxSkidIntensity = 1f;

        [SerializeField] private AudioSource _audioSource;
        [SerializeField] private Zaldetix.TireSmoke _smoke;

        private Skidmarks _skidmarks;
        private float _radius;
        private int lastSkid = -1;

        private float _skidTotal;
        private Vector3 _skidPoint;
        private Vector3 _normal;

        /// <summary>
        /// Must run before Update sees a positive skid, because Update needs the skid mark system.
        /// </summary>
        public void Initialize(Skidmarks skidmarks, float radius)
        {
            _skidmarks = skidmarks;
            _radius = radius;
            // Lifts the smoke emitter by the wheel radius, to the wheel's centre height.
            _smoke.transform.localPosition = Vector3.up * _radius;
            _audioSource.mute = true;
        }

        /// <summary>
        /// Only stores the values; Update uses the latest ones each frame.
        /// </summary>
        public void SetSkid(float skid, Vector3 point, Vector3 normal)
        {
            _skidTotal = skid;
            _skidPoint = point;
            _normal = normal;
        }

        public void SetSkid(SkidData data)
        {
            SetSkid(data.Total, data.Point, data.Normal);
        }

        protected void Update()
        {
            // The skid value is clamped to 0 to 1, since the maximum is 1.
            var intensity = Mathf.Clamp01(_skidTotal / MaxSkidIntensity);
            if (_skidTotal > 0)
            {
                // Passing the previous mark index lets marks join into a continuous trail.
                lastSkid = _skidmarks.AddSkidMark(_skidPoint, _normal, intensity, lastSkid);

                // Above 0.4 the wheel smokes and plays sound: intensity 0.6 gives volume 0.2, and
                // volume never exceeds a third. Weaker skids leave a mark silently.
                if (_smoke && intensity > 0.4f)
                {
                    _smoke.PlaySmoke();

                    _audioSource.mute = false;
                    _audioSource.volume = Mathf.Clamp01(intensity / 3);
                }
                else if (_smoke)
                {
                    _smoke.StopSmoke();

                    _audioSource.mute = true;
                }
            }
            else
            {
                _audioSource.mute = true;
                // Resetting the index makes the next skid begin a separate trail.
                lastSkid = -1;

                if (_smoke)
                {
                    _smoke.StopSmoke();
                }
            }
        }
    }
}
