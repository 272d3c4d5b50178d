/*
 * Exposes read-only acceleration, steer and handbrake values plus a blocked flag for implementers
 * to supply.
 */
using Fusion;

namespace CarLogic
{
    public interface ICarInputProvider
    {
        public float AccelerationInput { get; }
        public float SteerInput { get; }
        public float HandbrakeInput { get; }
        
        public bool IsBlocked { get; }
    }
}
