/*
 * Sends user_set_last_position with the stored Vector3 turned into one string by
 * Vector3Conversion.ToString, and gets a string answer. SetData must run before Run, and the
 * position stays on this shared instance for later sends.
 */
using System.Threading.Tasks;
using MasterServerConnection.Models;
using UnityEngine;

namespace MasterServerConnection.SignalR.UserRequests
{
    public class UserSetLastPosition : Request<string>
    {
        protected override string Method => "user_set_last_position";
        private Vector3 _lastPosition;
        public UserSetLastPosition SetData(Vector3 position)
        {
            _lastPosition = position;
            return this;
        }
        
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, Extensions.Vector3Conversion.ToString(_lastPosition));
        }
    }
}
