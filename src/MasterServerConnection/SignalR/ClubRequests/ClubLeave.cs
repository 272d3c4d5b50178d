/*
 * Sends club_leave with no arguments and gets a string answer.
 */
using System.Threading.Tasks;

namespace MasterServerConnection.SignalR.ClubRequests
{
    public class ClubLeave : Request<string>
    {
        protected override string Method => "club_leave";
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method);
        }
    }
}
