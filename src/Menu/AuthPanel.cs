/*
 * Guest login screen. It shows a "continue as" line when a saved nickname exists. On button press
 * it asks the master server for a guest login, then either stores the returned user and swaps to
 * the menu panel or shows the error. The loading overlay stays up for the whole request and is
 * hidden on both outcomes.
 */
using LocalSaveSystem;
using MasterServerConnection;
using MasterServerConnection.Models;
using MasterServerConnection.SignalR.UserRequests;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Menu
{
    public class AuthPanel : MonoBehaviour
    {
        [SerializeField]
        private GameObject  _menuPanel;
        [SerializeField]
        private Button      _loginGuest;
        [SerializeField]
        private TMP_Text    _continueAs;
        
        private void        Awake()
        {
            _loginGuest.onClick.AddListener(OnLoginGuest);
            // Registers a debug console command, SetServer, that writes its single string argument
            // to PlayerLocalData.ServerName.
            IngameDebugConsole.DebugLogConsole.AddCommand<string>("SetServer",
                "Sets the name of the server", (str) => { LocalSaveSystem.PlayerLocalData.ServerName = str; });
        }

        private void        OnEnable()
        {
            if (!string.IsNullOrEmpty(LocalData.User.Nickname))
            {
                _continueAs.gameObject.SetActive(true);
                _continueAs.text = $"continue as {LocalData.User.Nickname}";
            }
            else
            {
                _continueAs.gameObject.SetActive(false);
            }
        }

        private async void  OnLoginGuest()
        {
            Loading.Show();
            try
            {
                var response = await MasterAPI.Request<UserLogin>().Run();
                // An empty Error string counts as success; any other text is passed to the error box.
                if (response.Error == "")
                    SuccessLogin(response.Payload);
                else
                    ErrorLogin(response.Error);
            }
            catch (System.Exception e)
            {
                // No connection, or the send failed: the failure goes to the error box too.
                ErrorLogin(e.Message);
            }
        }

        private void        SuccessLogin(User userData)
        {
            LocalData.SetUser(userData);
            _menuPanel.SetActive(true);
            Loading.Hide();
            this.gameObject.SetActive(false);
        }
        
        private void        ErrorLogin(string error)
        {
            ErrorBox.Show(error);
            Loading.Hide();
        }
    }
}
