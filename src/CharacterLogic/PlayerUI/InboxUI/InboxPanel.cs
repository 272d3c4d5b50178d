/*
 * Lists club invitations and incoming race requests. Load starts an async pass that fetches each
 * invited club from the master server and adds a row for any club not shown yet. It then rebuilds
 * race request rows from the character's networked race data, shows the content and toggles the
 * empty placeholder. Accept and reject handlers call the server or the race RPCs, then update
 * local user data, the rows and the notification badge. Rows are matched by club id or room name,
 * so repeated loads do not duplicate them.
 */
using CharacterLogic.NetworkedData;
using Cysharp.Threading.Tasks;
using LocalSaveSystem;
using MasterServerConnection;
using MasterServerConnection.DTO.Club;
using MasterServerConnection.Models;
using MasterServerConnection.SignalR;
using MasterServerConnection.SignalR.ClubRequests;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace CharacterLogic.PlayerUI.InboxUI
{
    public class InboxPanel : UIPanel
    {
        [SerializeField] private ClubInvitation _invitationPrefab;
        [SerializeField] private RaceRequest _raceRequestPrefab;
        [SerializeField] private GameObject _empty;
        [SerializeField] private Transform _root;
        [SerializeField] private TMP_Text _amountOfNotifications;
        [SerializeField] private GameObject _notificationIcon;

        /// <summary>
        /// Keyed by club id, so a reload skips clubs already shown and a reject can find the row to
        /// destroy.
        /// </summary>
        private Dictionary<int, ClubInvitation> _invitations = new Dictionary<int, ClubInvitation>();
        /// <summary>
        /// Rows are matched to race request data by RoomName, not by reference.
        /// </summary>
        private List<RaceRequest> _raceRequests = new List<RaceRequest>();

        public void UpdateNotificationsAmount()
        {
            // A null invitation list counts as 0. For example, 2 invitations and 1 race request
            // show "3" with the icon visible.
            var invitationsAmount = LocalData.User.ClubInvitations == null ? 0 : LocalData.User.ClubInvitations.Count;
            var raceRequestsAmount = CharacterRoot.Data.RacesData.RaceRequests.Count;
            var amount = invitationsAmount + raceRequestsAmount;
            _amountOfNotifications.text = amount.ToString();
            _notificationIcon.SetActive(amount > 0);
        }

        /// <summary>
        /// Reruns the load without going through Show, so the loading view is not switched on
        /// first.
        /// </summary>
        public void Refresh() => Load();

        protected override void OnInitialized()
        {
            UpdateNotificationsAmount();
        }
        protected override void Load()
        {
            LoadAsync().Forget();
            // SetCallback replaces any earlier callback, so repeated loads do not stack retries;
            // dismissing an error reruns Load.
            _error.SetCallback(Load);
        }

        private async UniTaskVoid LoadAsync()
        {
            // A failed club fetch stops here, leaving the error panel up and skipping race
            // requests.
            if(!await TryLoadClubInvitations())
            {
                return;
            }
            LoadRaceRequests();
            ShowContent();
            // The placeholder shows only when there are no invitation rows and no race request
            // rows.
            _empty.SetActive(_invitations.Count == 0 && _raceRequests.Count == 0);
        }

        private async UniTask<bool> TryLoadClubInvitations()
        {
            var invitations = LocalData.User.ClubInvitations;
            // A null or empty list skips the server entirely and still counts as success.
            if (invitations != null && invitations.Count > 0)
            {
                foreach (var clubId in LocalData.User.ClubInvitations)
                {
                    // Clubs are fetched one at a time in list order, even clubs that already have
                    // a row. The first error aborts, and rows already added for earlier clubs
                    // stay.
                    Response<Club> clubResponse = await MasterAPI.Request<ClubGet>()
                    .SetId(clubId)
                    .Run();
                    // Any non-empty error string is treated as failure.
                    if (clubResponse.Error != "")
                    {
                        ShowError(clubResponse.Error);
                        return false;
                    }

                    if (!_invitations.ContainsKey(clubId))
                    {
                        var invitation = Instantiate(_invitationPrefab, _root);
                        invitation.SetData(clubResponse.Payload);
                        _invitations.Add(clubId, invitation);
                        invitation.Accept += OnClubInviteAccept;
                        invitation.Reject += OnClubInviteReject;
                    }
                }
                ShowContent();
                _empty.SetActive(false);
            }
            return true;
        }

        private void LoadRaceRequests()
        {
            // Drops entries whose objects were destroyed elsewhere; Unity's overloaded == makes
            // destroyed objects compare equal to null.
            _raceRequests.RemoveAll(r => r == null || r.gameObject == null);
            foreach (var requestToDelete in _raceRequests)
            {
                // A row is stale when no current race request has its room name.
                if (CharacterRoot.Data.RacesData.RaceRequests.All(r => r.RoomName != requestToDelete.Data.RoomName))
                {
                    // Destroy is deferred, so the second sweep drops these entries by their room too.
                    Destroy(requestToDelete.gameObject);
                }
            }

            // After this sweep, the list holds only live rows whose room is still among the
            // current requests.
            _raceRequests.RemoveAll(r => r == null || r.gameObject == null || CharacterRoot.Data.RacesData.RaceRequests.All(d => d.RoomName != r.Data.RoomName));
            foreach (var requestData in CharacterRoot.Data.RacesData.RaceRequests)
            {
                // Adds rows only for rooms not shown yet. For example, requests for rooms A and B
                // with an existing row for A create a row for B only.
                if (_raceRequests.All(r => r.Data.RoomName != requestData.RoomName))
                {
                    var raceRequest = Instantiate(_raceRequestPrefab, _root);
                    raceRequest.SetData(requestData);
                    _raceRequests.Add(raceRequest);
                    raceRequest.RaceAccepted += OnRaceAccepted;
                    raceRequest.RaceRejected += OnRaceRejected;
                }
            }
        }

        /// <summary>
        /// Rows are not removed here; a row goes away on a later LoadRaceRequests once its room is
        /// no longer in the race data.
        /// </summary>
        private void OnRaceAccepted(RaceRequestData data)
        {
            RacesData.RPC_AcceptRace(data);
        }
        private void OnRaceRejected(RaceRequestData data)
        {
            RacesData.RPC_RejectRace(data);
        }

        /// <summary>
        /// On a successful join, all invitations are cleared, the club is recorded locally and
        /// pushed to the networked club data, and every invitation row is destroyed.
        /// </summary>
        private async void OnClubInviteAccept(Club club)
        {
            // The loading state is shown only for appearance.
            ShowLoading();//просто для виду
            var dto = new ClubJoinDto()
            {
                ClubId = club.Id,
                Invited = true,
                Token = LocalData.User.Token
            };

            Response<string> response = await MasterAPI.Request<ClubJoin>()
                .SetDto(dto)
                .Run();

            if (response.Error != "")
            {
                ShowError(response.Error);
            }
            else
            {
                // All pending invitations are cleared, not only the accepted one.
                LocalData.User.ClubInvitations.Clear();
                LocalData.User.ClubId = club.Id;
                LocalData.User.Club = club;
                CharacterRoot.Data.ClubsData.RPC_UpdateClub(club.AsNetwork());
                foreach (var invitation in _invitations)
                {
                    Destroy(invitation.Value.gameObject);
                }
                _invitations.Clear();
                ShowContent();
                // After the invitations are gone, the placeholder depends only on race request
                // rows.
                _empty.SetActive(_raceRequests.Count == 0);
            }

            // Runs after both success and failure, so the badge always reflects the current lists.
            UpdateNotificationsAmount();
        }
        private async void OnClubInviteReject(int clubId)
        {
            Response<string> response = await MasterAPI.Request<ClubRejectInvite>()
                .SetId(clubId)
                .Run();
            if (response.Error != "")
            {
                ShowError(response.Error);
            }
            else
            {
                // Guards against a null list and an id that is already absent.
                if (LocalData.User.ClubInvitations != null && LocalData.User.ClubInvitations.Contains(clubId))
                {
                    LocalData.User.ClubInvitations.Remove(clubId);
                }
                // Precondition: a row exists under clubId; rows are added only with their club id
                // as the key.
                Destroy(_invitations[clubId].gameObject);
                _invitations.Remove(clubId);
                if (_invitations.Count == 0 && _raceRequests.Count == 0)
                {
                    _empty.SetActive(true);
                }
            }

            UpdateNotificationsAmount();
        }

    }
}
