// Stand-in for the engine's namespaces UnityEngine.Serialization, UnityEngine.Playables and
// UnityEngine.Networking, which scripts name in `using` directives but take no type from.
namespace UnityEngine.Serialization
{
    /// <summary>
    /// A namespace exists only through a type in it; WheelSkid's `using UnityEngine.Serialization;`
    /// needs the namespace and nothing else, so this marker is its one type.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Playables
{
    /// <summary>
    /// A namespace exists only through a type in it; SkinData's `using UnityEngine.Playables;` needs the
    /// namespace and nothing else, so this marker is its one type.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Networking
{
    /// <summary>
    /// A namespace exists only through a type in it; SignalRConnection's `using UnityEngine.Networking;` needs the
    /// namespace and nothing else, so this marker is its one type.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
