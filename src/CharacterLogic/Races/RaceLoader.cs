/*
 * Starts the switch to a race scene over the network. On the input-authority side, each network
 * tick checks CurrentRace. Once it is non-empty, LoadRace runs once: it saves the position to the
 * master server, shows the loading screen, sets the boot scene and room names, and shuts down the
 * Fusion runners.
 */
using BootLogic;
using CharacterLogic.NetworkedData;
using Fusion;
using Menu;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

namespace CharacterLogic.Races
{
    public class RaceLoader : NetworkBehaviour
    {
        [SerializeField] private Transform _position;
        /// <summary>
        /// Networked, so its value comes from the shared network state rather than local
        /// assignment.
        /// </summary>
        [SerializeField][Networked] public RaceRequestData CurrentRace { get; set; }

        /// <summary>
        /// Never reset in this class, so each instance starts at most one load.
        /// </summary>
        private bool _loading;
        [ContextMenu("Test")]
        void DebugCheck()
        {
            var bootstrap = FindObjectOfType<FusionBootstrap>();
            bootstrap.InitialScenePath = "Assets/Scenes/Sumo.unity";
        }
        public override void FixedUpdateNetwork()
        {
            // Only the client with input authority over this object starts the load.
            if(!HasInputAuthority) { return; }
            if(CurrentRace.IsEmpty()) { return; }
            if (_loading) { return; }
            LoadRace(CurrentRace);
        }
        private void LoadRace(RaceRequestData data)
        {
            _loading = true;

            Debug.Log($"Loading race :{data.RoomName}! OHIA:{HasInputAuthority}");
            // The request is not awaited; the method continues immediately.
            MasterServerConnection.MasterAPI.Request<MasterServerConnection.SignalR.UserRequests.UserSetLastPosition>()
                .SetData(_position.position)
                .Run();
            Loading.Show();
            BootSceneLoader.SetLoadSceneName("Sumo");
            // Scene and room names are set before ShutdownAll so they are in place once shutdown
            // completes.
            FusionBootstrap.SetRoomName(data.RoomName.ToString());

            var bootstrap = FindObjectOfType<FusionBootstrap>();
            bootstrap.ShutdownAll();
        }
    }

}
