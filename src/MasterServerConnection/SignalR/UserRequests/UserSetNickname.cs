/*
 * Sends user_set_nickname with the stored nickname and gets a string answer. Call SetNick before
 * Run, since the name is read at send time.
 */
using System.Threading.Tasks;

namespace MasterServerConnection.SignalR.UserRequests
{
    public class UserSetNickname : Request<string>
    {
        protected override string Method => "user_set_nickname";
        private string _nick;
        public UserSetNickname SetNick(string nick)
        {
            _nick = nick;
            return this;
        }
        
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, _nick);
        }
    }
}
