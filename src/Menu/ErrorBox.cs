/*
 * Single persistent popup for error messages. The first instance survives scene loads and later
 * copies destroy themselves, so the static Show works from any scene.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Menu
{
    public class ErrorBox : MonoBehaviour
    {
        [SerializeField]
        private GameObject  _body;
        [SerializeField]
        private TMP_Text    _text;
        [SerializeField]
        private Button      _okay;
        
        private static ErrorBox _instance;

        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                DontDestroyOnLoad(gameObject);
                _okay.onClick.AddListener(Hide);
                // Starts hidden; the body appears only when Show is called.
                Hide();
            }
            else
            {
                Destroy(gameObject);
            }
        }
        
        public static void Show(string message)
        {
            if (_instance == null)
                return;
            _instance._body.SetActive(true);
            // Show does nothing until an instance has woken; a repeated call just replaces the
            // text.
            _instance._text.text = message;
        }

        private void Hide()
        {
            if (_instance == null)
                return;
            _instance._body.SetActive(false);
        }
    }
}
