/*
 * Shows one club's summary row and reports the club id when its button is pressed. Refresh must
 * run before a click, since the handler reads the stored club.
 */
namespace CharacterLogic.PlayerUI.ClubUI.Profiles
{
    using MasterServerConnection.Models;
    using System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ClubSmallProfile : MonoBehaviour
    {
        public event Action<int> Click;

        [SerializeField] private TMP_Text _membersAmount;
        [SerializeField] private TMP_Text _clubName;
        [SerializeField] private TMP_Text _clubTag;
        [SerializeField] private TMP_Text _openedClosed;
        [SerializeField] private Button _showClub;

        private Club _clubData;

        private void Awake()
        {
            _showClub.onClick.AddListener(() => Click?.Invoke(_clubData.Id));
        }

        public void Refresh(Club clubData)
        {
            _clubData = clubData;
            _membersAmount.text = $"{clubData.Members.Count}/{clubData.MaxMembers}";
            _clubName.text = clubData.FullName;
            _clubTag.text = clubData.Tag;
            // Rich-text tags colour the state: red for closed, green for open.
            _openedClosed.text = clubData.Closed ? "<color=red>closed</color>" : "<color=green>opened</color>";
        }
    }
}
