/*
 * Shows one club's details and member rows. It re-raises each row's Kick, SetVice and ResetVice,
 * plus its own Join and Leave buttons, as events for the owning panel. SetClubData reconciles rows
 * by user id, so repeated calls reuse rows instead of rebuilding the list.
 */
namespace CharacterLogic.PlayerUI.ClubUI.SubPanels
{
    using CharacterLogic.PlayerUI.ClubUI.Profiles;
    using MasterServerConnection.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ClubSubPanel : SubPanel
    {
        public event Action<int> Kick;
        public event Action<int> SetVice;
        public event Action<int> ResetVice;
        public event Action Join;
        public event Action Leave;

        [SerializeField] private TMP_Text _membersAmount;
        [SerializeField] private TMP_Text _clubName;
        [SerializeField] private TMP_Text _rating;
        [SerializeField] private TMP_Text _baseData;
        [SerializeField] private TMP_Text _moneyData;
        [SerializeField] private TMP_Text _clubDescription;

        [SerializeField] private PlayerSmallProfile _profilePrefab;
        [SerializeField] private Transform _playerProfilesRoot;

        [SerializeField] private Button _joinButton;
        [SerializeField] private Button _leaveButton;

        private Dictionary<Int32, PlayerSmallProfile> _profiles = new Dictionary<Int32, PlayerSmallProfile>();

        private void Awake()
        {
            _joinButton.onClick.AddListener(()=> { Join?.Invoke();  });
            _leaveButton.onClick.AddListener(()=> { Leave?.Invoke(); });
        }

        public ClubSubPanel SetClubData(Club clubData)
        {
            _membersAmount.text = $"{clubData.Members.Count}/{clubData.MaxMembers}";
            _clubName.text = clubData.FullName + " [" + clubData.Tag + "]";
            _clubDescription.text = "Description:" + clubData.Description;
            _rating.text = clubData.GetRating().ToString();

            _baseData.text = clubData.BaseData;
            _moneyData.text = clubData.MoneyData;

            // Membership is judged by the local user's id in Members: a member gets Leave, anyone
            // else gets Join.
            if(clubData.Members.Any(m => m.Id == LocalSaveSystem.LocalData.User.Id))
            {
                _leaveButton.gameObject.SetActive(true);
                _joinButton.gameObject.SetActive(false);
            }
            else
            {
                _leaveButton.gameObject.SetActive(false);
                _joinButton.gameObject.SetActive(true);
            }


            foreach (var member in clubData.Members)
            {
                PlayerSmallProfile profile;

                // Forwarding handlers are attached only when a row is created, so a reused row is
                // never subscribed twice.
                if (_profiles.ContainsKey(member.Id))
                {
                    profile = _profiles[member.Id];
                }
                else
                {
                    profile = Instantiate(_profilePrefab, _playerProfilesRoot);
                    profile.Kick += OnKick;
                    profile.SetVice += OnSetVice;
                    profile.ResetVice += OnResetVice;
                    _profiles.Add(member.Id, profile);
                }

                profile.Refresh(member, clubData);
            }

            // Keys are collected first and removed after the loop, because a Dictionary cannot
            // change while its Keys are enumerated. For example, rows 1 and 2 with new data 2 and
            // 3: row 2 is refreshed, row 3 created, row 1 destroyed.
            List<int> destroyedProfiles = new List<int>();

            foreach(int key in _profiles.Keys)
            {
                if(clubData.Members.All(m => m.Id != key))
                {
                    Destroy(_profiles[key].gameObject);
                    destroyedProfiles.Add(key);
                }
            }

            foreach(int id in destroyedProfiles)
            {
                _profiles.Remove(id);
            }

            return this;
        }

        /// <summary>
        /// These relay a row's id unchanged to the panel's listeners.
        /// </summary>
        private void OnResetVice(int id) => ResetVice?.Invoke(id);
        private void OnSetVice(int id) => SetVice?.Invoke(id);
        private void OnKick(int id) => Kick?.Invoke(id);
    }
}
