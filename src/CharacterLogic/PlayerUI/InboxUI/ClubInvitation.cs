/*
 * One inbox row for a club invitation. SetData stores the club and shows its full name. The accept
 * button forwards the whole club to Accept, and the reject button forwards only its Id to Reject.
 */
using MasterServerConnection.Models;
using TMPro;
using UnityEngine;

namespace CharacterLogic.PlayerUI.InboxUI
{
    public class ClubInvitation : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _text;

        [SerializeField]
        private SimpleButton _accept;

        [SerializeField]
        private SimpleButton _reject;

        private Club _club;

        public System.Action<Club> Accept;
        public System.Action<int> Reject;


        private void Awake()
        {
            _accept.Click += AcceptClick;
            _reject.Click += RejectClick;
        }

        public void SetData(Club club)
        {
            _club = club;
            _text.text = "You have been invited to the club <b><color=blue>" + club.FullName + "</color>";
        }

        private void AcceptClick()
        {
            Accept?.Invoke(_club);
        }

        private void RejectClick()
        {
            // Only the Id is passed; InboxPanel uses it as the key into its invitations
            // dictionary.
            Reject?.Invoke(_club.Id);
        }
    }
}
