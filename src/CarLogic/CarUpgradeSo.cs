/*
 * Base for upgrade assets that change car settings.
 */
using CarLogic;
using Fusion;
using UnityEngine;

namespace CarLogic
{
    public abstract class  CarUpgradeSo : ScriptableObject
    {
        /// <summary>
        /// Read-only in the inspector because AllUpgrades assigns it.
        /// </summary>
        [ReadOnly] public int ID;
        public string UpgradeName;
        public abstract CarSettings Apply(CarSettings settings);
    }
}
