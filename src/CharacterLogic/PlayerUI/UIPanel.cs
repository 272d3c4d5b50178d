/*
 * Base for full-screen panels. Initialize stores the facade and then calls the OnInitialized hook.
 * Show opens the body, hides the schemas, switches to loading and calls the subclass Load, which
 * ends in ShowContent or ShowError. Close runs OnClose, hides every part and restores the schemas.
 * Loading, content and error are kept mutually exclusive.
 */
using CharacterLogic.NetworkedData;
using UnityEngine;

namespace CharacterLogic.PlayerUI
{
    public abstract class UIPanel : MonoBehaviour
    {
        [SerializeField] private GameObject _body;
        [SerializeField] protected ErrorSubPanel _error;
        [SerializeField] protected GameObject _loading;
        [SerializeField] protected GameObject _content;
        protected abstract void Load();
        protected UIFacade Facade { get; set; }
        /// <summary>
        /// These shortcuts resolve through Facade, which is null before Initialize, so using them
        /// earlier throws a NullReferenceException.
        /// </summary>
        protected CharacterRoot CharacterRoot => Facade.Root;
        protected CharacterData Data => CharacterRoot.Data;
        protected CharacterClubsData ClubsData => Data.ClubsData;
        protected CharacterRacesData RacesData => Data.RacesData;

        public void Initialize(UIFacade facade)
        {
            Facade = facade;
            OnInitialized();
        }

        protected virtual void OnInitialized()
        {

        }
        public void Show()
        {
            _body.SetActive(true);
            Facade.HideAllSchema();
            // Loading is shown before Load so that it stays visible while Load waits.
            ShowLoading();
            Load();
        }

        protected void ShowContent()
        {
            // _error may be unassigned here, but ShowError needs it assigned. Hiding the error
            // panel also raises its Hidden event and runs its OK callback chain only on an OK
            // click.
            if (_error != null)
            {
                _error.Hide();
            }
            _loading.SetActive(false);
            _content.SetActive(true);
        }

        protected void ShowLoading()
        {
            if (_error != null)
            {
                _error.Hide();
            }
            _loading.SetActive(true);
            _content.SetActive(false);
        }
        protected void ShowError(string error)
        {
            _error.Show();
            _error.SetText(error);
            _loading.SetActive(false);
            _content.SetActive(false);
        }
        [ContextMenu("Close")]
        public void Close()
        {
            // OnClose runs while the body is still active.
            OnClose();
            _body.SetActive(false);
            _loading.SetActive(false);
            _content.SetActive(false);
            Facade.ShowAllSchema();
        }
        protected virtual void OnClose()
        {

        }
    }

}
