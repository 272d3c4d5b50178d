/*
 * Toggles the race sub-panel between two child objects: waiting for the other player, or the
 * request rejected. After either call exactly one of them is active, while the base SubPanel shows
 * and hides the body.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CharacterLogic.PlayerUI.ProfileUI
{
    public class RaceSubPanel : SubPanel
    {
        [SerializeField]
        private GameObject _waiting;

        [SerializeField]
        private GameObject _rejected;

        public void ShowWaiting()
        {
            _waiting.gameObject.SetActive(true);
            _rejected.gameObject.SetActive(false);
        }
        public void ShowRaceRejected()
        {
            _waiting.gameObject.SetActive(false);
            _rejected.gameObject.SetActive(true);
        }
    }
}
