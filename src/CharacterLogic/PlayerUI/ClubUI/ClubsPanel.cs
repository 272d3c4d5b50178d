/*
 * Drives the club screen by switching among three sub-panels: one club's member view, the club
 * list for a user without a club, and the creation form. Load clears everything, and LoadAsync
 * picks a branch from the stored ClubId. Sub-panel events lead to server requests. A non-empty
 * Error shows the shared error view. Otherwise local save data and the networked club data are
 * updated, and Show() rebuilds the view.
 */
namespace CharacterLogic.PlayerUI.ClubUI
{
    using MasterServerConnection;
    using MasterServerConnection.DTO.Club;
    using MasterServerConnection.Models;
    using MasterServerConnection.SignalR;
    using MasterServerConnection.SignalR.ClubRequests;
    using CharacterLogic.PlayerUI.ClubUI.SubPanels;
    using UnityEngine;

    public class ClubsPanel : UIPanel
    {
        /// <summary>
        /// Holds the club currently displayed and is set only by ShowSuccess. OnJoin reads its Id,
        /// so joining needs a club shown first.
        /// </summary>
        private Club _clubData = null;

        [SerializeField] private ClubSubPanel _club;
        [SerializeField] private NoClubSubPanel _noClub;
        [SerializeField] private CreateClubSubPanel _create;

        private void Awake()
        {
            _club.Kick += OnKick;
            _club.ResetVice += OnResetVice;
            _club.SetVice += OnSetVice;
            _club.Leave += OnLeave;
            _club.Join += OnJoin;

            _noClub.ClubClick += OnClubClick;
            // Switching between the list and the creation form is purely local; no request is
            // made.
            _noClub.CreateClubOpen += ()=> { _noClub.Hide(); _create.Show(); };

            _create.Create += OnClubCreate;
            _create.Back += ()=> { _noClub.Show(); _create.Hide(); };
        }

        /// <summary>
        /// Opens any club from the list, not just the user's own. So _clubData can be a club the
        /// user is not in, which ClubSubPanel then offers to join.
        /// </summary>
        private async void OnClubClick(int id)
        {
            _clubData = null;
            _club.Hide();
            _noClub.Hide();
            _error.Hide();
            _create.Hide();

            var result = await MasterAPI.Request<ClubGet>().SetId(id).Run();

            if(result.Error != "")
            {
                ShowError(result.Error);
            }
            else
            {
                ShowSuccess(result.Payload);
            }
        }

        protected override void Load()
        {
            _clubData = null;
            _club.Hide();
            _noClub.Hide();
            _error.Hide();
            _create.Hide();
            LoadAsync();
        }

        private async void LoadAsync()
        {
            if (LocalSaveSystem.LocalData.User.ClubId == 0)
            {
                var result = await MasterAPI.Request<ClubGetList>().Run();

                if(result.Error != "")
                {
                    ShowError(result.Error);
                }
                else
                {
                    ShowNoClub(result.Payload);
                }
            }
            else
            {
                var result = await MasterAPI.Request<ClubGet>().SetId(LocalSaveSystem.LocalData.User.ClubId).Run();

                if(result.Error != "")
                {
                    ShowError(result.Error);
                }
                else
                {
                    // Only this branch refreshes the cached Club, so member and vice changes reach
                    // local data on the next load.
                    LocalSaveSystem.LocalData.User.Club = result.Payload;
                    ShowSuccess(result.Payload);
                }
            }
        }

        private void ShowSuccess(Club clubData)
        {
            _clubData = clubData;
            _noClub.Hide();
            _error.Hide();
            _club.SetClubData(clubData).Show();
            ShowContent();
        }

        private void ShowNoClub(ClubList clubList)
        {
            Debug.Log("Show no club");
            _club.Hide();
            _error.Hide();
            _noClub.SetClubsList(clubList.Clubs).Show();
            ShowContent();
        }

        private async void OnResetVice(int id)
        {
            ShowLoading();

            var result = await MasterAPI.Request<ClubResetVice>().SetId(id).Run();

            if(result.Error != "")
            {
                ShowError(result.Error);
            }
            else
            {
                // Vice changes touch no local state; the reload fetches the updated roles.
                Show();
            }
        }

        private async void OnSetVice(int id)
        {
            ShowLoading();

            var result = await MasterAPI.Request<ClubSetVice>().SetId(id).Run();

            if(result.Error != "")
            {
                ShowError(result.Error);
            }
            else
            {
                Show();
            }
        }

        private async void OnKick(int id)
        {
            ShowLoading();

            var result = await MasterAPI.Request<ClubKick>().SetId(id).Run();

            if(result.Error != "")
            {
                ShowError(result.Error);
            }
            else
            {
                // Kick is the only member action that also passes the id to ClubsData.RPC_Kick
                // before the reload.
                ClubsData.RPC_Kick(id);
                Show();
            }
        }

        private async void OnLeave()
        {
            ShowLoading();

            var result = await MasterAPI.Request<ClubLeave>().Run();

            if(result.Error != "")
            {
                ShowError(result.Error);
            }
            else
            {
                // Local state is cleared before Show() so LoadAsync sees ClubId 0 and shows the club
                // list.
                LocalSaveSystem.LocalData.User.ClubId = 0;
                LocalSaveSystem.LocalData.User.Club = null;
                CharacterRoot.Data.ClubsData.RPC_UpdateClub(default);
                Show();
            }
        }

        private async void OnJoin()
        {
            ShowLoading();

            ClubJoinDto dto = new ClubJoinDto
            {
                ClubId = _clubData.Id,
                Token = LocalSaveSystem.LocalData.User.Token
            };

            var result = await MasterAPI.Request<ClubJoin>().SetDto(dto).Run();

            if(result.Error != "")
            {
                ShowError(result.Error);
            }
            else
            {
                LocalSaveSystem.LocalData.User.ClubId = dto.ClubId;
                // The cached club is the copy fetched before joining, so its member list lacks the
                // user until the reload through LoadAsync replaces it.
                LocalSaveSystem.LocalData.User.Club = _clubData;
                CharacterRoot.Data.ClubsData.RPC_UpdateClub(_clubData.AsNetwork());
                Show();
            }
        }

        private async void OnClubCreate(ClubCreateDto dto)
        {
            // The form is hidden before the request, so on error the user sees the error view, not
            // the form.
            _create.Hide();
            ShowLoading();

            var result = await MasterAPI.Request<ClubCreate>().SetDto(dto).Run();

            if(result.Error != "")
            {
                ShowError(result.Error);
            }
            else
            {
                // The new id comes from the server payload, not from the dto.
                LocalSaveSystem.LocalData.User.ClubId = result.Payload.Id;
                LocalSaveSystem.LocalData.User.Club = result.Payload;
                CharacterRoot.Data.ClubsData.RPC_UpdateClub(result.Payload.AsNetwork());
                Show();
            }
        }
    }
}
