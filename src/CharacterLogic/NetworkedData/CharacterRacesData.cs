/*
 * Handles race invitations between players, matching each player by _data.UserId through a static
 * list of spawned instances on each peer. The inviter's state authority stores the invitation in
 * the networked OutgoingRequest and pushes it into the invitee's RaceRequests inbox. Canceling
 * clears OutgoingRequest and removes the inbox entry. Accepting checks the request against the
 * initiator's current OutgoingRequest and broadcasts it, and only the two participants load the
 * race. Rejecting notifies the initiator and removes the entry from the rejecter's inbox.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using CharacterLogic.BasicAbilities;
using CharacterLogic.PlayerUI;
using CharacterLogic.PlayerUI.InboxUI;
using CharacterLogic.Races;
using Fusion;
using UnityEngine;

namespace CharacterLogic.NetworkedData {
    public class CharacterRacesData : NetworkBehaviour {
        [SerializeField] private CharacterData _data;

        [SerializeField] private RaceLoader _raceLoader;

        /// <summary>
        /// Networked record of this player's live invitation; IsPendingRequest treats a request as
        /// valid only while it still equals this value.
        /// </summary>
        [DrawIf(nameof(IsEditorWritable), true, CompareOperator.Equal)] [Networked]
        private RaceRequestData OutgoingRequest { get; set; }

        public RaceLoader RaceLoader => _raceLoader;

        /// <summary>
        /// Shared by all instances on this peer. Spawned adds to it, Despawned removes from it, and
        /// the Contains checks keep it free of duplicates.
        /// </summary>
        private static List<CharacterRacesData> _all = new();

        /// <summary>
        /// Inbox of invitations received, filled on the input-authority peer by RPC_AddRaceRequest.
        /// </summary>
        public List<RaceRequestData> RaceRequests = new List<RaceRequestData>();


        public override void Spawned() {
            if (_all.Contains(this) == false)
                _all.Add(this);
        }

        public override void Despawned(NetworkRunner runner, bool hasState) {
            if (_all.Contains(this))
                _all.Remove(this);
        }


        [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
        public void RPC_RequestRace(int inviteeId) {
            // An unknown invitee ID ends the request silently.
            CharacterRacesData invitee = _all.Find(d => d._data.UserId == inviteeId);
            if (invitee == null)
                return;

            OutgoingRequest = new RaceRequestData(_data.UserId, inviteeId, _data.NickName, Extensions.Utils.RandomRoomName());

            invitee.RPC_AddRaceRequest(OutgoingRequest);
        }

        [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
        public void RPC_CancelOutgoingRequest(int inviteeId) {
            CharacterRacesData invitee = _all.Find(d => d._data.UserId == inviteeId);
            if (invitee == null)
                return;

            invitee.RPC_RemoveRaceRequest(OutgoingRequest);
            // Resetting to default sets both IDs to 0, so IsEmpty is true and IsPendingRequest
            // rejects any later accept.
            OutgoingRequest = default;
        }


        [Rpc(RpcSources.InputAuthority, RpcTargets.All, Channel = RpcChannel.Reliable)]
        public void RPC_AcceptRace(RaceRequestData data) {
            Debug.Log($"RPC_AcceptRace:{data}");

            // Only the invitee may accept, and only while the initiator still holds this exact
            // request, so canceled or replaced invitations are ignored.
            if (data.InviteeID != _data.UserId || IsPendingRequest(data) == false)
                return;

            foreach (CharacterRacesData racesData in _all) {
                racesData.RPC_RaceAccepted(data);
            }
        }

        [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
        public void RPC_RejectRace(RaceRequestData data) {
            CharacterRacesData initiator = _all.Find(d => d._data.UserId == data.InitiatorID);
            if (initiator == null)
                return;

            initiator.RPC_RaceRejected();
            RPC_RemoveRaceRequest(data);
        }


        [Rpc]
        private void RPC_RaceAccepted(RaceRequestData data) {
            Debug.Log("RPC_RaceAccepted");
            if (IsPendingRequest(data) == false)
                return;

            // Every instance receives the accept, but only the initiator and the invitee set
            // CurrentRace.
            if (data.InitiatorID == _data.UserId || data.InviteeID == _data.UserId) {
                _raceLoader.CurrentRace = data;
            }
        }

        private static bool IsPendingRequest(RaceRequestData data) {
            if (data.IsEmpty())
                return false;

            // Compares the whole struct, so a new room name makes an older copy of the request
            // stale.
            CharacterRacesData initiator = _all.Find(d => d._data.UserId == data.InitiatorID);
            return initiator != null && initiator.OutgoingRequest.Equals(data);
        }

        [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority)]
        private void RPC_RaceRejected() {
            _data.CharacterRoot.Facade.FindPanel<PlayerProfile>().RaceRejected();
        }


        [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority)]
        private void RPC_AddRaceRequest(RaceRequestData data) {
            // A repeated request is ignored, so the inbox count does not grow.
            if (RaceRequests.Contains(data))
                return;

            RaceRequests.Add(data);

            var inboxPanel = _data.CharacterRoot.Facade.FindPanel<InboxPanel>();
            inboxPanel.UpdateNotificationsAmount();
            inboxPanel.Refresh();
        }

        [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority)]
        private void RPC_RemoveRaceRequest(RaceRequestData data) {
            RaceRequests.Remove(data);

            var inboxPanel = _data.CharacterRoot.Facade.FindPanel<InboxPanel>();
            inboxPanel.UpdateNotificationsAmount();
            inboxPanel.Refresh();
        }
    }

    /// <summary>
    /// The explicit offsets give each NetworkString 68 bytes (8 to 76 and 76 to 144) inside the
    /// fixed 144-byte size.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 144)]
    [Serializable]
    public struct RaceRequestData : INetworkStruct {
        public RaceRequestData(int initiatorID, int inviteeId, NetworkString<_16> nick, NetworkString<_16> roomName) {
            InitiatorID = initiatorID;
            InviteeID = inviteeId;

            InitiatorNickname = nick;
            RoomName = roomName;
        }
        [FieldOffset(0)] public int InitiatorID;
        [FieldOffset(4)] public int InviteeID;
        [FieldOffset(8)] public NetworkString<_16> InitiatorNickname;
        [FieldOffset(76)] public NetworkString<_16> RoomName;

        /// <summary>
        /// Equal IDs mean empty. A default struct (0, 0) counts as empty, and so does a request to
        /// oneself.
        /// </summary>
        public bool IsEmpty() => InitiatorID == InviteeID;
    }
}
