/*
 * Shows the car owner's nickname and optional bold blue club tag on the car.
 */
using TMPro;
using UnityEngine;

namespace CarLogic
{
    public class CarNickname : MonoBehaviour
    {
        [SerializeField] private TMP_Text _text;
        private CarRoot _carRoot;

        public void Initialize(CarRoot root)
        {
            _carRoot = root;
        }

        private void Update()
        {
            // Update waits until Initialize has given it the car, which CarRoot does only once an
            // Owner is known.
            if (_carRoot is null)
            {
                return;
            }

            var clubTag = _carRoot.Owner.Data.ClubsData.Data.ClubTag != "" ? $" <b><color=blue>[{_carRoot.Owner.Data.ClubsData.Data.ClubTag}]</color></b>" : "";
            _text.text = $"{_carRoot.Owner.Data.NickName}" + clubTag;
        }
    }
}
