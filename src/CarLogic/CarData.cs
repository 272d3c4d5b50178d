/*
 * Supplies the car's effective settings, worked out again on each read.
 */
using CarLogic.Upgrades;
using UnityEngine;

namespace CarLogic
{
    public class CarData : MonoBehaviour
    {
        [SerializeField] private CarRoot _root;
        [SerializeField] private CarSettingsSo _basicSettingsSo;
        [SerializeField] private AllUpgrades _allUpgrades;

        /// <summary>
        /// With no root or owner the base asset is returned; otherwise the owner's bought upgrades
        /// are applied on top of the base settings.
        /// </summary>
        public CarSettings Settings => _root == null || _root.Owner == null ? _basicSettingsSo.Settings
            : _allUpgrades.GetUpgradedSettings(_basicSettingsSo.Settings, _root.Owner.Data.CarUpgrades);
    }
}
