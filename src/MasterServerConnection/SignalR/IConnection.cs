/*
 * Lets an object receive the SignalR HubConnection it should use, through SetConnection.
 */
using Microsoft.AspNetCore.SignalR.Client;

namespace MasterServerConnection.SignalR
{
    public interface IConnection
    {
        void SetConnection(HubConnection connection);
    }
}
