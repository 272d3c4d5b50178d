/*
 * Sends club_kick with only the id of the member to remove, and gets a string answer. SetId must
 * run before Run, and the id persists on this shared instance.
 */
using System.Threading.Tasks;
using MasterServerConnection.DTO.Club;
using MasterServerConnection.Models;
using Newtonsoft.Json;

namespace MasterServerConnection.SignalR.ClubRequests
{
    public class ClubKick : Request<string>
    {
        protected override string Method => "club_kick";
        private int _kickId;
        public ClubKick SetId(int id)
        {
            _kickId = id;
            return this;
        }

        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, _kickId);
        }
    }
}
