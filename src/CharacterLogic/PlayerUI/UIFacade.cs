/*
 * Acts as the per-character UI hub. Initialize stores the character root, enables the local canvas
 * only for the character with input authority, and initializes every panel with this facade so
 * panels can reach the root. It also switches the control-schema objects, finds panels by type,
 * hides panels and panel buttons for race mode, and formats the speed readout.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace CharacterLogic.PlayerUI
{
    public class UIFacade : MonoBehaviour
    {
        [SerializeField] private List<UIPanel> _uiPanels;
        [SerializeField] private List<GameObject> _panelsButtons;
        [SerializeField] private Canvas _localCanvas;

        [SerializeField] private GameObject _allSchemas;
        [SerializeField] private GameObject _pedestrianSchema;
        [SerializeField] private GameObject _carSchema;

        [SerializeField] private GameObject _toPedestrianButton;

        [SerializeField] private TMP_Text _speed;
        public CharacterRoot Root { get; private set; }
        /// <summary>
        /// Must run before any panel uses CharacterRoot, because UIPanel reads Root through this
        /// facade.
        /// </summary>
        public void Initialize(CharacterRoot root)
        {
            Root = root;
            _localCanvas.enabled = root.HasInputAuthority;
            foreach (var panel in _uiPanels)
            {
                panel.Initialize(this);
            }
        }

        /// <summary>
        /// Returns the first panel in list order that is assignable to T, including subclasses, or
        /// null. With two panels of the same type, only the first is ever found.
        /// </summary>
        public T FindPanel<T>() where T : UIPanel
        {
            foreach (var panel in _uiPanels)
            {
                T subPanel = panel as T;
                if (subPanel != null)
                {
                    return subPanel;
                }
            }
            return null;
        }

        /// <summary>
        /// UIPanel calls this on Show and ShowAllSchema on Close, so schemas stay hidden while a
        /// panel is open.
        /// </summary>
        public void HideAllSchema()
        {
            _allSchemas.SetActive(false);
        }
        public void ShowAllSchema()
        {
            _allSchemas.SetActive(true);
        }
        /// <summary>
        /// Exactly one of the car and pedestrian schemas is active after this or SetCarSchema; the
        /// parent _allSchemas still controls overall visibility.
        /// </summary>
        public void SetPedestrianSchema()
        {
            _carSchema.gameObject.SetActive(false);
            _pedestrianSchema.gameObject.SetActive(true);
        }
        public void SetCarSchema()
        {
            _carSchema.gameObject.SetActive(true);
            _pedestrianSchema.gameObject.SetActive(false);
        }

        /// <summary>
        /// Deactivates whole panel GameObjects, not only their bodies; nothing in this class
        /// reactivates them.
        /// </summary>
        public void SetRaceMode()
        {
            foreach(var panel in _uiPanels)
            {
                panel.gameObject.SetActive(false);
            }
            foreach(var button in _panelsButtons)
            {
                button.SetActive(false);
            }
            _toPedestrianButton.SetActive(false);
        }

        public void SetSpeed(float speed)
        {
            // For example, 12.34 gives "12.3 kmh"; the decimal separator follows the current
            // culture.
            _speed.text = speed.ToString("0.0") + " kmh";
        }
    }
}
