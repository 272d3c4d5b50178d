/*
 * Creates one clickable entry for each upgrade in the upgrade list, once, at initialization, and
 * wires each entry to the character's add-upgrade and remove-upgrade RPCs. Every Load then marks
 * each entry as selected or not from the character's current upgrades and shows the content.
 */
using CarLogic.Upgrades;
using System.Collections.Generic;
using UnityEngine;

namespace CharacterLogic.PlayerUI.Garage
{
    public class GaragePanel : UIPanel
    {
        [SerializeField] private AllUpgrades _allUpgrades;
        [SerializeField] private Transform _upgradesRoot;
        [SerializeField] private GarageUpgrade _garageUpgradePrefab;
        private List<GarageUpgrade> _upgrades = new List<GarageUpgrade>();
        protected override void OnInitialized()
        {
            foreach(var upgrade in _allUpgrades.All)
            {
                // Entries are created only here, so _upgrades keeps the same set for the panel's
                // lifetime and Load only refreshes their selected state.
                var garageUp = Instantiate(_garageUpgradePrefab, _upgradesRoot);
                garageUp.Initialize(
                    CharacterRoot.Data.RPC_AddCarUpgrade, 
                    CharacterRoot.Data.RPC_RemoveCarUpgrade, 
                    upgrade);
                _upgrades.Add(garageUp);
            }
        }

        protected override void Load()
        {
            foreach(var up in _upgrades)
            {
                up.Set(CharacterRoot.Data.HasCarUpgrade(up.ID));
            }
            ShowContent();
        }
    }
}
