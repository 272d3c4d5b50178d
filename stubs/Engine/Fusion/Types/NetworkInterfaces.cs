// Stand-in for Fusion's INetworkStruct and INetworkInput marker interfaces (the networking engine).
namespace Fusion
{
    /// <summary>
    /// Marks a plain struct that may be held in networked state or sent in an RPC.
    /// </summary>
    public interface INetworkStruct
    {
    }

    /// <summary>
    /// Marks a struct that carries one tick of a player's input.
    /// </summary>
    public interface INetworkInput : INetworkStruct
    {
    }
}
