/*
 * Base for panels nested inside a UIPanel: Show and Hide toggle the body object, and Hide raises
 * Hidden every time, even when the body was already hidden.
 */
using System;
using UnityEngine;

namespace CharacterLogic.PlayerUI
{
    public abstract class SubPanel : MonoBehaviour
    {
        [SerializeField] protected GameObject _body;

        public event Action Hidden;
        public void Show()
        {
            _body.SetActive(true);
        }

        public void Hide()
        {
            _body.SetActive(false);
            Hidden?.Invoke();
        }
    }
}
