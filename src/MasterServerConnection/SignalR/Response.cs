/*
 * Answer envelope from the hub: the method name, a typed payload, and an error text that stays
 * empty on success.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace MasterServerConnection.SignalR
{
    public class Response<T>
    {
        public readonly string Method;
        public T Payload;
        public string Error = "";

        public Response(string method)
        {
            Method = method;
        }
    }
}
