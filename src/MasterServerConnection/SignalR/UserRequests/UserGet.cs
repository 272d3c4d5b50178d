/*
 * Sends user_get with a token string and parses the answer as a User. Call SetToken before Run,
 * since the token is read at send time.
 */
using System.Threading.Tasks;
using MasterServerConnection.Models;

namespace MasterServerConnection.SignalR.UserRequests
{
    public class UserGet : Request<User>
    {
        protected override string Method => "user_get";

        private string _token;
        public UserGet SetToken(string token)
        {
            _token = token;
            return this;
        }
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, _token);
        }
    }
}
