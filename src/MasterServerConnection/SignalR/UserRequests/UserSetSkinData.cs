/*
 * Sends user_set_skin with a SkinData already turned into JSON by AsString, which is the form
 * User.GetSkinData parses. The string is built in SetSkinData, so it reflects the skin as it was
 * at that call.
 */
using System.Threading.Tasks;
using MasterServerConnection.Models;

namespace MasterServerConnection.SignalR.UserRequests
{
    public class UserSetSkinData : Request<string>
    {
        protected override string Method => "user_set_skin";
        private string _skin;
        public UserSetSkinData SetSkinData(SkinData data)
        {
            _skin = data.AsString();
            return this;
        }
        
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, _skin);
        }
    }
}
