/*
 * Sends club_reject_invite with the id of the club whose invitation is refused, and gets a string
 * answer. Call SetId before Run.
 */
using System.Threading.Tasks;

namespace MasterServerConnection.SignalR.ClubRequests
{
    public class ClubRejectInvite : Request<string>
    {
        protected override string Method => "club_reject_invite";
        private int _clubId;
        public ClubRejectInvite SetId(int clubId)
        {
            _clubId = clubId;
            return this;
        }
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, _clubId);
        }
    }
}
