/*
 * Scene-persistent loading overlay reached through static methods. The first instance to wake is
 * kept and duplicates are destroyed.
 */
using UnityEngine;

namespace Menu
{
    public class Loading : MonoBehaviour
    {
        [SerializeField]
        private GameObject _body;
        
        private static Loading _instance;

        private void Awake()
        {
            if (_instance == null)
            {
                DontDestroyOnLoad(gameObject);
                _instance = this;
                Hide();
            }
            else
            {
                Destroy(gameObject);
            }
        }

        public static void  Show()
        {
            // Calls made before any instance has woken are ignored.
            if (_instance == null)
                return;
            _instance._body.SetActive(true);
        }

        public static void  Hide()
        {
            if (_instance == null)
                return;
            _instance._body.SetActive(false);
        }

        public static bool  IsActive()
        {
            if (_instance == null)
                return false;
            // Returns false when no instance exists, or when the body or any of its parents is
            // inactive.
            return _instance._body.activeInHierarchy;
        }
    }
}
