// Stand-in for Fusion's NetworkInput (the networking engine): the box a player's tick input is put in.
namespace Fusion
{
    public sealed class NetworkInput
    {
        internal object Value { get; private set; }

        public void Set<T>(T input) where T : struct, INetworkInput
        {
            Value = input;
        }
    }
}
