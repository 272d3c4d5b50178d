/*
 * Wraps one chat line's text component; both setters return the same instance, so a new line can
 * be filled in one chained expression.
 */
namespace CharacterLogic.PlayerUI.ChatUI
{
    using TMPro;
    using UnityEngine;

    public class ChatMessage : MonoBehaviour
    {
        [SerializeField] private TMP_Text _text;

        public ChatMessage SetText(string text)
        {
            _text.text = text;
            return this;
        }

        public ChatMessage SetColor(Color color)
        {
            _text.color = color;
            return this;
        }
    }
}
