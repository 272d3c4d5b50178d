/*
 * Stores the chosen server name in PlayerPrefs, with "Server 1" as the default. Each new value is
 * also passed to FusionBootstrap as the room name.
 */
using Fusion;
using UnityEngine;

namespace LocalSaveSystem {
    public class PlayerLocalData {
        public static string ServerName {
            get => PlayerPrefs.GetString(nameof(ServerName), "Server 1");
            set {
                PlayerPrefs.SetString(nameof(ServerName), value);
                FusionBootstrap.SetRoomName(value);
            }
        }
    }
}
