/*
 * Collects the new-club form into a ClubCreateDto, attaches the stored user token and raises it
 * through Create; Back only asks the owner to swap panels.
 */
namespace CharacterLogic.PlayerUI.ClubUI.SubPanels
{
    using MasterServerConnection.DTO.Club;
    using System;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class CreateClubSubPanel : SubPanel
    {
        public event Action<ClubCreateDto> Create;
        public event Action Back;

        [SerializeField] private TMP_InputField _fullName;
        [SerializeField] private TMP_InputField _tag;
        [SerializeField] private TMP_InputField _description;
        [SerializeField] private TMP_Dropdown _closed;
        [SerializeField] private TMP_Dropdown _logo;
        [SerializeField] private Button _create;
        [SerializeField] private Button _back;

        private void Awake()
        {
            _back.onClick.AddListener(()=> Back?.Invoke());
            _create.onClick.AddListener(() =>
            {
                // Dropdowns give option indices: Closed is true only at option 1, and Logo is sent
                // as the index in text, so the third option gives "2".
                Create?.Invoke(new ClubCreateDto
                {
                    Closed = _closed.value == 1,
                    Description = _description.text,
                    FullName = _fullName.text,
                    Logo = _logo.value.ToString(),
                    Tag = _tag.text,
                    Token = LocalSaveSystem.LocalData.User.Token
                });
            });
        }
    }
}
