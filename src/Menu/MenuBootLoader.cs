/*
 * On start, a batch-mode server build skips the menu and loads its game scene directly: City for
 * Gameserver and Sumo for Sumoserver. Any other build type, or a run outside batch mode, stays in
 * the menu.
 */
using MasterServerConnection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Menu
{
    public class MenuBootLoader : MonoBehaviour
    {
        [SerializeField]
        private MasterServerConnectionConfig    _config;

        void Start()
        {
            switch (_config.BuildType)
            {
                case BuildType.Gameserver:
                    if (Application.isBatchMode)
                        SceneManager.LoadScene("City");
                    break;
                case BuildType.Sumoserver:
                    if (Application.isBatchMode)
                        SceneManager.LoadScene("Sumo");
                    break;
            }
        }
    }
}
