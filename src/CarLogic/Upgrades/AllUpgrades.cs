/*
 * Catalogue of upgrade assets that turns an owner's upgrade array into modified car settings.
 */
using System.Collections.Generic;
using CarLogic;
using Fusion;
using UnityEngine;

namespace CarLogic.Upgrades
{
    [CreateAssetMenu(fileName = "AllUpgrades", menuName = "SO/CarUpgrades/All", order = 0)]
    public class AllUpgrades : ScriptableObject
    {
        [field: SerializeField] public List<CarUpgradeSo> All { get; private set; }

        /// <summary>
        /// Each slot holds an upgrade ID, numbered from 1 in list order: with slots [0, 2] and three
        /// assets, slot 0 is empty and All[1] is applied. IDs above the count are ignored. Upgrades
        /// apply in slot order, each taking the previous result.
        /// </summary>
        public CarSettings GetUpgradedSettings(CarSettings basicSettings, NetworkArray<int> upgrades)
        {
            for (int i = 0; i < upgrades.Length; i++)
            {
                var upgrade = upgrades.Get(i);
                if (upgrade != 0 && upgrade <= All.Count)
                {
                    basicSettings = All[upgrade - 1].Apply(basicSettings);
                }
            }

            return basicSettings;
        }

        /// <summary>
        /// Renumbers IDs from 1 in list order whenever the asset is edited in the editor.
        /// </summary>
        private void OnValidate()
        {
            for (int i = 0; i < All.Count; i++)
            {
                All[i].ID = i + 1;
            }
        }
    }
}
