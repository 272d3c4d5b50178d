/*
 * Engine upgrade that adds fixed amounts to top speed and acceleration.
 */
using CarLogic;
using UnityEngine;

namespace CarLogic.Upgrades
{
    [CreateAssetMenu(fileName = "EngineUpgrade", menuName = "SO/CarUpgrades/Engine", order = 0)]
    public class EngineUpgradeSo : CarUpgradeSo
    {
        public float MaxSpeedIncrease = 25f;
        public float AccelerationIncrease = 15f;

        /// <summary>
        /// With default values, a max speed of 100 becomes 125 and acceleration rises by 15.
        /// </summary>
        public override CarSettings Apply(CarSettings settings)
        {
            var result = settings;
            result.MaxSpeed += MaxSpeedIncrease;
            result.Acceleration += AccelerationIncrease;
            return result;
        }
    }
}
