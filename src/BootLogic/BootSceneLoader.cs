/*
 * Picks the first scene when the boot scene loads: a scene set beforehand, or Login otherwise.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace BootLogic
{
    public class BootSceneLoader : MonoBehaviour
    {
        /// <summary>
        /// Set through SetLoadSceneName before the boot scene loads.
        /// </summary>
        public static string LoadSceneName { get; private set; } = "";
        
        public void Awake()
        {
            if (LoadSceneName == "")
            {
                SceneManager.LoadScene("Login");
            }
            else
            {
                SceneManager.LoadScene(LoadSceneName);
                // Clearing the name makes the next boot go to Login again unless a new name is
                // set.
                LoadSceneName = "";
            }
        }

        public static void SetLoadSceneName(string nextScene)
        {
            LoadSceneName = nextScene;
        }
    }
}
