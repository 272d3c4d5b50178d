/*
 * ScriptableObject asset created from the SO/MasterServerConnectionConfig menu. BaseURL is the hub
 * address used by SignalRConnection, GameServerName becomes the Fusion room name, and
 * TokenOverride replaces the device id. The [field: SerializeField] properties can be edited in
 * the inspector but are read-only from code.
 */
using UnityEngine;

namespace MasterServerConnection
{
    [CreateAssetMenu(fileName = "MasterServerConnectionConfig", menuName = "SO/MasterServerConnectionConfig", order = 0)]
    public class MasterServerConnectionConfig : ScriptableObject
    {
        [field: SerializeField] public string BaseURL { get; private set; }
        [field: SerializeField] public string GameServerName { get; private set; }
        [field: SerializeField] public bool DebugEditorAPI { get; private set; }
        [field: SerializeField] public string TokenOverride { get; private set; }
        [field: SerializeField] public BuildType BuildType { get; private set; }

    }
}
