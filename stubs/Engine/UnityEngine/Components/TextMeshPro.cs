// Stand-in for the text library's components (TMPro): TMP_Text, TextMeshProUGUI, TMP_InputField and TMP_Dropdown.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : Behaviour
    {
        public string text { get; set; } = "";

        public Color color { get; set; } = Color.white;

        public float fontSize { get; set; } = 36;

        /// <summary>
        /// Whether the text takes pointer clicks.
        /// </summary>
        public bool raycastTarget { get; set; } = true;
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_InputField : Behaviour
    {
        private string _text = "";

        /// <summary>
        /// The text component that shows what was typed.
        /// </summary>
        public TMP_Text textComponent { get; set; }

        public string text
        {
            get => _text;
            set
            {
                _text = value;
                if (textComponent != null)
                {
                    textComponent.text = value;
                }
            }
        }
    }

    public class TMP_Dropdown : Behaviour
    {
        public int value { get; set; }
    }
}
