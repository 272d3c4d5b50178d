/*
 * Shows another user's profile. SetUserId must be called before Show, because Load fetches the
 * user by that id and then fills in the name, rating and club. The club-invite button is enabled
 * only when that user has no club and the local user may invite. A club invite goes to the server
 * first and then to an RPC. A race click sends a request RPC and opens a waiting sub-panel; hiding
 * that sub-panel cancels the outgoing request. SimpleButton wraps a Unity Button and re-raises its
 * clicks as a plain C# event.
 */
using CharacterLogic.NetworkedData;
using CharacterLogic.PlayerUI.ProfileUI;
using Cysharp.Threading.Tasks;
using LocalSaveSystem;
using MasterServerConnection;
using MasterServerConnection.DTO.Club;
using MasterServerConnection.Models;
using MasterServerConnection.SignalR;
using MasterServerConnection.SignalR.ClubRequests;
using MasterServerConnection.SignalR.UserRequests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CharacterLogic.PlayerUI
{
    public class PlayerProfile : UIPanel
    {
        [SerializeField]
        [Header("SubPanels")]
        private RaceSubPanel _raceSubPanel;

        [SerializeField]
        [Header("Info")]
        private TMP_Text _nickName;
        [SerializeField] private TMP_Text _rating;
        [SerializeField] private TMP_Text _club;

        [SerializeField]
        [Header("Buttons")]
        private SimpleButton _friend;
        [SerializeField] private SimpleButton _couple;
        [SerializeField] private SimpleButton _clubInvite;
        [SerializeField] private SimpleButton _race;

        /// <summary>
        /// Set through SetUserId and used by every request and RPC in this panel.
        /// </summary>
        private int _userId;
        private User _user;

        protected override void OnInitialized()
        {
            _clubInvite.Click += OnClubInviteClick;
            _race.Click += OnRaceClick;
            // Every hide of the race sub-panel, including one after a rejection, sends a cancel
            // for the outgoing request.
            _raceSubPanel.Hidden += CancelRace;
        }
        private async void LoadAsync()
        {
            Response<User> userResponse = await MasterAPI.Request<UserGetById>()
               .SetId(_userId)
               .Run();
            // On failure the error panel is shown, and the previous _user and text fields stay as
            // they were.
            if (userResponse.Error != "")
            {
                ShowError(userResponse.Error);
                return;
            }
            _user = userResponse.Payload;
            ShowData(_user);
            ShowContent();
        }
        public PlayerProfile SetUserId(int id)
        {
            _userId = id;
            return this;
        }
        private void ShowData(User user)
        {
            _nickName.text = user.Nickname;
            _rating.text = user.Rating.ToString();
            // A user without a club gets null text.
            _club.text = user.Club?.FullName;
            _clubInvite.Button.interactable = !user.HasClub() && LocalData.User.CanInviteToClub();
            _race.Button.interactable = true;
        }

        private async void OnClubInviteClick()
        {
            // Disabled before the request so that repeated clicks do not send duplicate invites.
            // It stays disabled, even after a failure, until a later load runs ShowData.
            _clubInvite.Button.interactable = false;
            Response<string> response = await MasterAPI.Request<ClubInvite>()
                .SetId(_userId)
                .Run();
            if (response.Error != "")
            {
                ShowError(response.Error);
                return;
            }
            // The networked invite RPC runs only after the server has accepted the invite.
            ClubsData.RPC_InviteToClub(_userId, LocalData.User.ClubId);
        }
        private void OnRaceClick()
        {
            // Stays disabled until the next ShowData re-enables it.
            _race.Button.interactable = false;
            RacesData.RPC_RequestRace(_userId);
            // Waiting state is set before the body is shown, so the previous rejected view does
            // not appear.
            _raceSubPanel.ShowWaiting();
            _raceSubPanel.Show();
            
        }
        private void CancelRace()
        {
            RacesData.RPC_CancelOutgoingRequest(_userId);
        }
        public void RaceRejected()
        {
            // Switches the open sub-panel from waiting to rejected.
            _raceSubPanel.ShowRaceRejected();
        }
        protected override void Load()
        {
            LoadAsync();
        }
    }
    /// <summary>
    /// RequireComponent guarantees that GetComponent in Awake finds a Button.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class SimpleButton : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _text;
        public event System.Action Click;
        /// <summary>
        /// Null until Awake runs.
        /// </summary>
        public Button Button { get; private set; }


        private void Awake()
        {
            Button = GetComponent<Button>();
            // The lambda reads Click at click time, so subscribers added after Awake are still
            // called.
            Button.onClick.AddListener(() => { Click?.Invoke(); });
        }
        public void SetText(string text)
        {
            _text.text = text;
        }
    }
}
