/*
 * A single upgrade entry that flips its selected state on each click, passes its ID to the add or
 * remove callback, and shows an outline while selected. Set syncs the state from outside without
 * calling either callback.
 */
using CarLogic;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CharacterLogic.PlayerUI.Garage
{
    public class GarageUpgrade : MonoBehaviour, IPointerClickHandler
    {
        public int ID { get; private set; }
        [SerializeField] private TMP_Text _upgradeName;
        [SerializeField] private GameObject _selectedOutline;

        private Action<int> _upgradeSet;
        private Action<int> _upgradeRemove;
        private bool IsSet { get; set; }
        public void Initialize(Action<int> set, Action<int> remove, CarUpgradeSo so)
        {
            ID = so.ID;
            _upgradeSet = set;
            _upgradeRemove = remove;
            _upgradeName.text = so.UpgradeName;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The state is flipped before the branch, so a click on an unselected entry calls the
            // add callback and a second click calls the remove callback.
            IsSet = !IsSet;
            if (IsSet)
            {
                _upgradeSet?.Invoke(ID);
            }
            else
            {
                _upgradeRemove?.Invoke(ID);
            }
            _selectedOutline.SetActive(IsSet);
        }

        public void Set(bool hasCarUpgrade)
        {
            IsSet = hasCarUpgrade;
            _selectedOutline.SetActive(IsSet);
        }
    }
}
