// Stand-in for Fusion's INetworkStruct and INetworkInput marker interfaces (the networking engine).
namespace Fusion
{
    public interface INetworkStruct
    {
    }

    public interface INetworkInput : INetworkStruct
    {
    }
}
