/*
 * Renders one club member row and decides which moderation buttons the local user gets, raising
 * Kick, SetVice or ResetVice with the row's user id.
 */
namespace CharacterLogic.PlayerUI.ClubUI.Profiles
{
    using MasterServerConnection.Models;
    using System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class PlayerSmallProfile : MonoBehaviour
    {
        public event Action<int> Kick;
        public event Action<int> SetVice;
        public event Action<int> ResetVice;

        [SerializeField] private TMP_Text _nickName;
        [SerializeField] private TMP_Text _rating;
        [SerializeField] private TMP_Text _president;
        [SerializeField] private TMP_Text _vice;

        [SerializeField] private Button _kick;
        [SerializeField] private Button _setVice;
        [SerializeField] private Button _resetVice;

        private int _userId;

        private void Awake()
        {
            _kick.onClick.AddListener(() => { Kick?.Invoke(_userId); });
            _setVice.onClick.AddListener(() => SetVice?.Invoke(_userId));
            _resetVice.onClick.AddListener(() => ResetVice?.Invoke(_userId));
        }

        public void Refresh(User user, Club club)
        {
            _userId = user.Id;
            _nickName.text = user.Nickname;
            _rating.text = user.Rating.ToString();

            // Badges are reset first because rows are reused across refreshes; each branch below
            // sets all three buttons itself.
            _president.gameObject.SetActive(false);
            _vice.gameObject.SetActive(false);


            // The president's row offers no actions. A vice's row offers only ResetVice, and only
            // to the president. An ordinary member's row offers Kick to the president or a vice,
            // and SetVice only to the president. For example, a local vice sees Kick on ordinary
            // members and nothing on the president or on other vices.
            if (club.IsPresident(user.Id))
            {
                _president.gameObject.SetActive(true);
                _kick.gameObject.SetActive(false);
                _setVice.gameObject.SetActive(false);
                _resetVice.gameObject.SetActive(false);
            }
            else if(club.IsVice(user.Id))
            {
                _vice.gameObject.SetActive(true);
                _kick.gameObject.SetActive(false);
                _setVice.gameObject.SetActive(false);
                _resetVice.gameObject.SetActive(club.IsPresident(LocalSaveSystem.LocalData.User.Id));
            }
            else
            {
                _resetVice.gameObject.SetActive(false);
                _kick.gameObject.SetActive(club.IsPresident(LocalSaveSystem.LocalData.User.Id) || club.IsVice(LocalSaveSystem.LocalData.User.Id));
                _setVice.gameObject.SetActive(club.IsPresident(LocalSaveSystem.LocalData.User.Id));
            }
        }
    }
}
