/*
 * Sends club_invite with only the invitee's user id and no club id, and gets a string answer. Call
 * SetId before Run.
 */
using System.Threading.Tasks;

namespace MasterServerConnection.SignalR.ClubRequests
{
    public class ClubInvite : Request<string>
    {
        protected override string Method => "club_invite";
        private int _inviteeId;
        public ClubInvite SetId(int id)
        {
            _inviteeId = id;
            return this;
        }

        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, _inviteeId);
        }
    }
}
