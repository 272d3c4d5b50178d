/*
 * Sends club_set_vice with one user id and gets a string answer. Call SetId before Run, since the
 * id is read when sending.
 */
using System.Threading.Tasks;

namespace MasterServerConnection.SignalR.ClubRequests
{
    public class ClubSetVice: Request<string>
    {
        protected override string Method => "club_set_vice";
        private int _viceId;
        public ClubSetVice SetId(int id)
        {
            _viceId = id;
            return this;
        }
        
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, _viceId);
        }
    }
}
