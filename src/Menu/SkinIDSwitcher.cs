/*
 * Stepper for one skin part. Next and previous move an integer between 0 and _max, update the
 * label, raise Updated, and disable the button at each end. LoadCurrent sets the bound and the
 * value from a SkinData before showing them.
 */
using System;
using MasterServerConnection.Models;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Menu
{
    public class SkinIDSwitcher : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text            _currentText;
        [SerializeField]
        private int                 _max;
        [SerializeField]
        private Button              _next;
        [SerializeField]
        private Button              _previous;
        [SerializeField]
        private SkinPartType        _skinPartType;
        private int                 _current;

        public event Action<SkinPartType, int>       Updated;
        
        private void Awake()
        {
            _next.onClick.AddListener(Next);
            _previous.onClick.AddListener(Previous);
            ValueChanged();
        }

        public void LoadCurrent(SkinData data, CharacterLogic.Skin.SkinLoader skinLoader)
        {
            // Sex is limited to 0 or 1. Other parts ask the skin loader for their number of
            // choices, passing true when Sex is not 1; the highest value is one less.
            if (_skinPartType == SkinPartType.Sex)
                _max = 1;
            else
                _max = skinLoader.GetMax(data.GetByType(SkinPartType.Sex) != 1, _skinPartType) - 1;
            _current = data.GetByType(_skinPartType);
            ValueChanged();
        }

        private void Next()
        {
            _current++;
            ValueChanged();
        }
        
        private void Previous()
        {
            _current--;
            ValueChanged();
        }

        private void ValueChanged()
        {
            _currentText.text = _current.ToString();
            Updated?.Invoke(_skinPartType, _current);
            // The buttons enforce the range: with _max at 3, a value of 3 disables Next and a
            // value of 0 disables Previous.
            _next.interactable = _current < _max;
            _previous.interactable = _current > 0;
        }
    }
}
