/*
 * Sends user_get_by_id with one user id and parses the answer as a User. Call SetId before Run,
 * since the id is read at send time.
 */
using System.Threading.Tasks;
using MasterServerConnection.Models;

namespace MasterServerConnection.SignalR.UserRequests
{
    public class UserGetById : Request<User>
    {
        protected override string Method => "user_get_by_id";
        private int _id;
        public UserGetById SetId(int id)
        {
            _id = id;
            return this;
        }
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, _id);
        }
    }
}
