/*
 * Main menu panel. Each time it is enabled it greets the saved user by nickname and previews their
 * saved skin. Log out swaps back to the auth panel, and play shows the loading overlay and loads
 * the City scene.
 */
using LocalSaveSystem;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Menu
{
    public class SimpleMenu : MonoBehaviour
    {
        [SerializeField]
        private GameObject                      _authPanel;
        [SerializeField]
        private TMP_Text                        _greetings;
        [SerializeField]
        private CharacterLogic.Skin.SkinLoader  _skinLoader;
        [SerializeField]
        private Button                          _play;
        [SerializeField]
        private Button                          _logOut;

        private void Awake()
        {
            _logOut.onClick.AddListener(OnLogOut);
            _play.onClick.AddListener(OnPlay);
        }

        private void OnEnable()
        {
            _greetings.text = "Welcome, " + LocalData.User.Nickname + "!";
            _skinLoader.SetSkinData(LocalData.User.GetSkinData);
        }

        private void OnLogOut()
        {
            
            // Only switches panels and leaves LocalData untouched, so the auth panel still offers
            // to continue as the same nickname.
            _authPanel.SetActive(true);
            this.gameObject.SetActive(false);
        }

        private void OnPlay()
        {
            Loading.Show();
            SceneManager.LoadScene("City");
        }
    }
}
