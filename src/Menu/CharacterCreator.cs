/*
 * Edits the local user's appearance and nickname. Each SkinIDSwitcher reports part changes, which
 * are folded into Current and previewed through the skin loader; enabling the panel reloads the
 * nickname and skin from LocalData. Done pushes a changed skin to the master server (a refusal
 * shows in the error box and stops there), then validates and submits a changed nickname. It
 * returns to the menu panel only when the nickname is unchanged or accepted.
 */
using System.Collections.Generic;
using LocalSaveSystem;
using MasterServerConnection;
using MasterServerConnection.Models;
using MasterServerConnection.SignalR.UserRequests;
using TMPro;
using UnityEngine;

namespace Menu
{
    public class CharacterCreator : MonoBehaviour
    {
        [SerializeField]
        private TMP_InputField          _nickName;
        [SerializeField]
        private CharacterLogic.Skin.SkinLoader _skinLoader;
        [SerializeField]
        private List<SkinIDSwitcher>    _skinSwitchers;
        [SerializeField]
        private GameObject              _menuPanel;
        
        public SkinData                 Current { get; private set; }

        private void                    Awake()
        {
            foreach (var skinSwitcher in _skinSwitchers)
            {
                // Subscribed once in Awake, so the handlers persist across enable and disable
                // cycles.
                skinSwitcher.Updated += OnSwitcherUpdated;
            }
        }

        private void                    OnEnable()
        {
            _nickName.text = LocalData.User.Nickname;
            Load(LocalData.User.GetSkinData);
        }

        private void                    OnSwitcherUpdated(global::MasterServerConnection.Models.SkinPartType type, int value)
        {
            // Current is reassigned from SetByType's return value, and the preview is then
            // refreshed with it.
            Current = Current.SetByType(type, value);
            _skinLoader.SetSkinData(Current);
        }

        public void                     Load(SkinData data)
        {
            Current = data;
            foreach (var skinSwitcher in _skinSwitchers)
            {
                // Each switcher recomputes its upper bound from this data, which depends on the
                // Sex part. It then re-raises Updated, which flows back through OnSwitcherUpdated.
                skinSwitcher.LoadCurrent(data, _skinLoader);
            }
        }

        public async void               Done()
        {
            // The skin is compared with the saved one, so an unchanged appearance sends no
            // request.
            if (LocalData.User.GetSkinData != Current)
            {
                var skinResponse = await MasterAPI.Request<UserSetSkinData>().SetSkinData(Current).Run();
                if (skinResponse.Error != "")
                {
                    ErrorBox.Show(skinResponse.Error);
                    return;
                }
                LocalData.User.SkinData = Current.AsString();
            }

            if (LocalData.User.Nickname != _nickName.text)
            {
                // Names shorter than 3 characters, such as "ab", are rejected locally and the
                // panel stays open.
                if (_nickName.text.Length >= 3)
                {
                    Loading.Show();
                    var response = await MasterAPI.Request<UserSetNickname>().SetNick(_nickName.text).Run();
                    if (response.Error != "")
                    {
                        Loading.Hide();
                        ErrorBox.Show(response.Error);
                    }
                    else
                    {
                        LocalData.User.Nickname = _nickName.text;
                        LocalData.ForceSave();
                        Loading.Hide();
                        Close();
                    }
                }
                else
                {
                    ErrorBox.Show("Nickname should be at least 3 characters long");
                }
            }
            else
            {
                Close();
            }
        }

        private void                    Close()
        {
            _menuPanel.SetActive(true);
            this.gameObject.SetActive(false);
        }
    }
}
