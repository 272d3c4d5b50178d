/*
 * Keeps one User for the whole app, loaded from PlayerPrefs as JSON on first use and written back
 * on demand. It is also saved whenever the app changes focus or pauses. The component keeps the
 * first instance alive across scenes and destroys later copies.
 */
using GameServer;
using MasterServerConnection.Models;
using Newtonsoft.Json;
using UnityEngine;

namespace LocalSaveSystem {
    public class LocalData : MonoBehaviour {
        private static LocalData _instance;
        private static User _user;
        private static readonly JsonSerializerSettings Settings = new() {
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            NullValueHandling = NullValueHandling.Ignore
        };

        public static User User {
            // Later reads return the same cached object until SetUser replaces it.
            get => _user ?? (_user = PpData);
            private set => _user = value;
        }

        private static User PpData {
            get {
                string json = PlayerPrefs.GetString(nameof(PpData));

                // A missing key reads as an empty string and gives a new User.
                if (json == "") {
                    return new User();
                }

                return JsonConvert.DeserializeObject<User>(json, Settings);
            }
            set {
                string json = JsonConvert.SerializeObject(value, Settings);
                PlayerPrefs.SetString(nameof(PpData), json);
            }
        }

        private void Awake() {
            if (!_instance) {
                _instance = this;
                DontDestroyOnLoad(gameObject);
            } else {
                Destroy(gameObject);
            }
        }

        [ContextMenu("Log user")]
        public void Log() {
            Debug.Log(JsonConvert.SerializeObject(User, Settings));
        }

        public static void ForceSave() {
            PpData = User;
        }

        public static void SetUser(User user) {
            User = user;
            PpData = user;
        }

        /// <summary>
        /// The user is saved on both gaining and losing focus, and on both pausing and resuming.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus) {
            PpData = User;
        }

        private void OnApplicationPause(bool pauseStatus) {
            PpData = User;
        }
    }
}
