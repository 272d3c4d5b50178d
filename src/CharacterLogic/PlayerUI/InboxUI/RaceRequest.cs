/*
 * One inbox row for an incoming race request. SetData shows the initiator's nickname and keeps the
 * data. The accept and reject buttons raise RaceAccepted or RaceRejected with that same data.
 */
using CharacterLogic.NetworkedData;
using Fusion;
using TMPro;
using UnityEngine;

namespace CharacterLogic.PlayerUI.InboxUI
{
    public class RaceRequest : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _text;
        [SerializeField]
        private SimpleButton _accept;
        [SerializeField]
        private SimpleButton _reject;

        public event System.Action<RaceRequestData> RaceAccepted;
        public event System.Action<RaceRequestData> RaceRejected;
        /// <summary>
        /// InboxPanel reads this to match rows to requests by room name.
        /// </summary>
        public RaceRequestData Data { get; private set; }

        private void Awake()
        {
            _accept.Click += AcceptClick;
            _reject.Click += RejectClick;
        }

        public void SetData(RaceRequestData data)
        {
            _text.text = string.Format("Player {0} wants to race with you!", data.InitiatorNickname);
            Data = data;
        }

        private void AcceptClick()
        {
            RaceAccepted?.Invoke(Data);
        }
        private void RejectClick()
        {
            RaceRejected?.Invoke(Data);
        }
    }

}
