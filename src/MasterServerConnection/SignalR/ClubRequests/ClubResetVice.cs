/*
 * Sends club_reset_vice with one user id and gets a string answer. Call SetId before Run, since
 * the id is read when sending.
 */
using System.Threading.Tasks;

namespace MasterServerConnection.SignalR.ClubRequests
{
    public class ClubResetVice: Request<string>
    {
        protected override string Method => "club_reset_vice";
        private int _viceId;
        public ClubResetVice SetId(int id)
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
