/*
 * Keeps a name label above the character showing the nickname and, when set, a bold blue club tag.
 * Clicking another player's label opens that player's profile through the local character's UI.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CharacterLogic.BasicAbilities
{
    public class Nickname : Ability
    {
        [SerializeField] private TMP_Text _text;
        [SerializeField] private Canvas _canvas;
        [SerializeField] private Vector3 _offset;

        private void LateUpdate()
        {
            if (!Initialized)
            {
                return;
            }

            _canvas.transform.position = KCC.Position + _offset;
            // An empty tag adds nothing, so players without a club show only the nickname.
            var clubTag = Data.ClubsData.Data.ClubTag != "" ? $" <b><color=blue>[{Data.ClubsData.Data.ClubTag}]</color></b>" : "";
            _text.text = $"{Data.NickName}" + clubTag;
            // Raycasts are off on the local player's own label, so only other players' labels can
            // be clicked.
            _text.raycastTarget = !Character.HasInputAuthority;
        }

        public void OnClick()
        {
            if (Character.HasInputAuthority)
            {
                return; //If it's our character, no need to show his profile :)
            }


            CharacterRoot.Local.Facade.FindPanel<PlayerUI.PlayerProfile>().SetUserId(Character.Data.UserId).Show();
        }
    }
}
