// Stand-in for the engine's namespaces UnityEngine.Serialization, UnityEngine.Playables and
// UnityEngine.Networking, which scripts name in `using` directives but take no type from.
namespace UnityEngine.Serialization
{
    // A namespace exists only through a type in it.
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Playables
{
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Networking
{
    internal static class NamespaceMarker
    {
    }
}
