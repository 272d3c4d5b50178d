// Stand-in for Fusion's RPC attribute and its RpcSources, RpcTargets and RpcChannel (the networking engine).
using System;

namespace Fusion
{
    /// <summary>
    /// Which peers may call an RPC.
    /// </summary>
    [Flags]
    public enum RpcSources
    {
        StateAuthority = 1,
        InputAuthority = 2,
        Proxies = 4,
        All = StateAuthority | InputAuthority | Proxies
    }

    /// <summary>
    /// Which peers run an RPC.
    /// </summary>
    [Flags]
    public enum RpcTargets
    {
        StateAuthority = 1,
        InputAuthority = 2,
        Proxies = 4,
        All = StateAuthority | InputAuthority | Proxies
    }

    public enum RpcChannel
    {
        Reliable,
        Unreliable
    }

    /// <summary>
    /// Marks a NetworkBehaviour method as an RPC. Without arguments any peer may call it and every
    /// peer runs it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class RpcAttribute : Attribute
    {
        public RpcAttribute()
            : this(RpcSources.All, RpcTargets.All)
        {
        }

        public RpcAttribute(RpcSources sources, RpcTargets targets)
        {
            Sources = sources;
            Targets = targets;
            Channel = RpcChannel.Reliable;
        }

        public RpcSources Sources { get; }

        public RpcTargets Targets { get; }

        public RpcChannel Channel { get; set; }
    }
}
