/*
 * Single persistent entry point to the master server. The first MasterAPI to wake becomes the
 * shared instance, sets the Fusion room name from the config and survives scene loads, while any
 * later copy destroys its GameObject. The static Request and Receive calls forward to the
 * SignalRConnection lookups. DeviceUniqueIdentifier is the token sent to the hub.
 */
using MasterServerConnection.SignalR;
using MasterServerConnection.SignalR.ReceiveOnlyResponses;
using UnityEngine;
using Fusion;

namespace MasterServerConnection
{
    public class MasterAPI : MonoBehaviour
    {
        private static MasterAPI _instance;
        public static MasterAPI API => _instance;
        /// <summary>
        /// Reads through _instance, so this throws NullReferenceException if used before any
        /// MasterAPI has run Awake.
        /// </summary>
        public static SignalRConnection SignalR => _instance._signalR;

        public MasterServerConnectionConfig Config => _config;
       
        public static string DeviceUniqueIdentifier
        {
            get
            {
                // A non-empty TokenOverride in the config replaces the device id.
                if (API.Config.TokenOverride != "")
                    return API.Config.TokenOverride;
                
                return SystemInfo.deviceUniqueIdentifier;
            }
        }
        
        [SerializeField] private MasterServerConnectionConfig _config;
        [SerializeField] private SignalRConnection _signalR;
        private void Awake()
        {
            if (_instance == null)
            {
                _instance = this;
                FusionBootstrap.SetRoomName(_config.GameServerName);
                DontDestroyOnLoad(gameObject);
            }
            else
            {
                // Removes the whole duplicate GameObject, including its own SignalRConnection, not
                // just this component.
                Destroy(gameObject);
            }
        }

        public static T Request<T>() where T : IConnection
        {
            return SignalR.Request<T>();
        }
        public static T Receive<T>() where T : ReceiveOnly
        {
            return SignalR.Receive<T>();
        }
    }
}
