/*
 * Sends user_login with no arguments and parses the answer as a User.
 */
using System.Threading.Tasks;
using MasterServerConnection.Models;

namespace MasterServerConnection.SignalR.UserRequests
{
    public class UserLogin : Request<User>
    {
        protected override string Method => "user_login";

        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method);
        }
    }
}
