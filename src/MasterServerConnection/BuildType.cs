/*
 * Distinguishes three build kinds: a client, a game server and a sumo server.
 */
namespace MasterServerConnection
{
    public enum BuildType
    {
        Client,
        Gameserver,
        Sumoserver
    }
}
