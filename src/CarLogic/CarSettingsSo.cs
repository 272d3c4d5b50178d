/*
 * Asset holding the base settings that CarData starts from before applying upgrades.
 */
using UnityEngine;

namespace CarLogic
{
    [CreateAssetMenu(fileName = "CarSettings", menuName = "SO/CarSettings", order = 0)]
    public class CarSettingsSo : ScriptableObject
    {
        public CarSettings Settings;
    }
}
