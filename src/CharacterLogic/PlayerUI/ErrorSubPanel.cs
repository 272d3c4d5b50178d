/*
 * Shows an error message with an OK button. Pressing OK hides the panel, which raises Hidden, and
 * then runs whatever callback was last set or added. The setters return the panel so that calls
 * can be chained.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CharacterLogic.PlayerUI
{
    public class ErrorSubPanel : SubPanel
    {
        [SerializeField] private TMP_Text _text;
        [SerializeField] private Button _ok;
        private Action _click;
        private void Awake()
        {
            _ok.onClick.AddListener(Hide);
            // The lambda reads _click when the click happens, so callbacks set after Awake still
            // run.
            _ok.onClick.AddListener(() => { _click?.Invoke();});
        }
        public ErrorSubPanel SetCallback(Action click)
        {
            _click = click;
            return this;
        }
        public ErrorSubPanel AddCallback(Action click)
        {
            _click += click;
            return this;
        }
        public ErrorSubPanel SetText(string errorMsg)
        {
            _text.text = errorMsg;
            return this;
        }
    }
}
