/*
 * Sends club_get with one club id and parses the answer as a Club. Call SetId before Run, since
 * the id is read at send time.
 */
using System.Threading.Tasks;
using MasterServerConnection.Models;

namespace MasterServerConnection.SignalR.ClubRequests
{
    public class ClubGet : Request<Club>
    {
        protected override string Method => "club_get";
        private int _clubId;
        public ClubGet SetId(int id)
        {
            _clubId = id;
            return this;
        }
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, _clubId);
        }
    }
}
