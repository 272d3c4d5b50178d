/*
 * Lists clubs for a user without one, keeping one row per club id across calls. It forwards row
 * clicks as ClubClick and the create button as CreateClubOpen.
 */
namespace CharacterLogic.PlayerUI.ClubUI.SubPanels
{
    using CharacterLogic.PlayerUI.ClubUI.Profiles;
    using MasterServerConnection.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;

    public class NoClubSubPanel : SubPanel
    {
        public event Action<int> ClubClick;
        public event Action CreateClubOpen;

        [SerializeField] private Transform _root;
        [SerializeField] private ClubSmallProfile _prefab;

        [SerializeField] private Button _createClubButton;

        private Dictionary<Int32, ClubSmallProfile> _clubProfiles = new Dictionary<Int32, ClubSmallProfile>();

        private void Awake()
        {
            _createClubButton.onClick.AddListener(() => CreateClubOpen?.Invoke());
        }

        public NoClubSubPanel SetClubsList(List<Club> clubsData)
        {
            foreach(var club in clubsData)
            {
                // Entries with Id 0 get no row; since such a key is never stored, the cleanup
                // below cannot match one either.
                if (club.Id == 0)
                    continue;

                ClubSmallProfile profile;

                // Existing rows are refreshed in place, and their click handler is attached only
                // once, at creation.
                if (_clubProfiles.ContainsKey(club.Id))
                {
                    profile = _clubProfiles[club.Id];
                }
                else
                {
                    profile = Instantiate(_prefab, _root);
                    profile.Click += OnClubClick;
                    _clubProfiles.Add(club.Id, profile);
                }

                profile.Refresh(club);
            }

            // Rows whose id is missing from the new list are destroyed; removal waits until after
            // the loop because the keys are being enumerated. An empty list clears every row.
            List<int> destroyedProfiles = new List<int>();

            foreach (int key in _clubProfiles.Keys)
            {
                if (clubsData.All(c => c.Id != key))
                {
                    Destroy(_clubProfiles[key].gameObject);
                    destroyedProfiles.Add(key);
                }
            }

            foreach (int id in destroyedProfiles)
            {
                _clubProfiles.Remove(id);
            }

            return this;
        }

        private void OnClubClick(int id)
        {
            ClubClick?.Invoke(id);
        }
    }
}
