/*
 * Drives the ParticleSystem on the same GameObject, so callers can start and stop smoke with
 * PlaySmoke and StopSmoke.
 */
using UnityEngine;

namespace Zaldetix
{
    public class TireSmoke : MonoBehaviour
    {
        //Particle System For Smoke

        private ParticleSystem smoke;

        private void Awake()
        {
            smoke = GetComponent<ParticleSystem>();
            // Stopped right away so no smoke shows until PlaySmoke is called.
            smoke.Stop();
        }

        public void PlaySmoke()
        {
            smoke.Play();
        }

        public void StopSmoke()
        {
            smoke.Stop();
        }

    }
}
