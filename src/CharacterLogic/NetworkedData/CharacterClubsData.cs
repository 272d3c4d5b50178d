/*
 * Each player's club as networked state, shown in the club tag of the nickname labels. The owner
 * updates it after the master server accepts a change; invitations and kicks are passed on by the
 * state authority to the affected player's character, whose owner keeps them in its saved profile.
 */
using System.Collections.Generic;
using CharacterLogic.PlayerUI.InboxUI;
using Fusion;
using LocalSaveSystem;
using UnityEngine;

namespace CharacterLogic.NetworkedData
{
    public class CharacterClubsData : NetworkBehaviour
    {
        [SerializeField] private CharacterData _data;

        [Networked] public NetworkedClubData Data { get; set; }

        /// <summary>
        /// Static registry of every spawned instance, used to resolve a user id to that player's
        /// club data.
        /// </summary>
        private static List<CharacterClubsData> _all = new();

        public override void Spawned()
        {
            if (_all.Contains(this) == false)
                _all.Add(this);
        }

        public override void Despawned(NetworkRunner runner, bool hasState)
        {
            _all.Remove(this);
        }

        [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
        public void RPC_UpdateClub(NetworkedClubData data)
        {
            Data = data;
        }

        [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
        public void RPC_InviteToClub(int userId, int clubId)
        {
            // Players not in this session are skipped; they see the invitation at their next login.
            CharacterClubsData invitee = _all.Find(d => d._data.UserId == userId);
            if (invitee == null)
                return;

            invitee.RPC_AddClubInvitation(clubId);
        }

        [Rpc(RpcSources.InputAuthority, RpcTargets.StateAuthority)]
        public void RPC_Kick(int userId)
        {
            CharacterClubsData member = _all.Find(d => d._data.UserId == userId);
            if (member == null)
                return;

            member.Data = default;
            member.RPC_ClubLost();
        }

        [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority)]
        private void RPC_AddClubInvitation(int clubId)
        {
            // LocalData is the profile of this client's own player only.
            if (HasInputAuthority == false)
                return;

            // Duplicate invitations are dropped so the inbox count is not inflated.
            if (LocalData.User.ClubInvitations.Contains(clubId) == false)
                LocalData.User.ClubInvitations.Add(clubId);

            _data.CharacterRoot.Facade.FindPanel<InboxPanel>().UpdateNotificationsAmount();
        }

        [Rpc(RpcSources.StateAuthority, RpcTargets.InputAuthority)]
        private void RPC_ClubLost()
        {
            if (HasInputAuthority == false)
                return;

            LocalData.User.ClubId = 0;
            LocalData.User.Club = null;
        }
    }
}
