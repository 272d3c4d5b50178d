/*
 * Sends club_get_list with no arguments and parses the answer as a ClubList.
 */
using System.Threading.Tasks;
using MasterServerConnection.Models;

namespace MasterServerConnection.SignalR.ClubRequests
{
    public class ClubGetList : Request<ClubList>
    {
        protected override string Method => "club_get_list";
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method);
        }
    }
}
