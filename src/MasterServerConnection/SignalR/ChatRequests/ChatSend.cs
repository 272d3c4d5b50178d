/*
 * Sends chat_send with the message text and chat id as two separate hub arguments, and the answer
 * payload is a string. SetData must run before Run, and its values are kept for later sends by the
 * same shared instance.
 */
using System.Threading.Tasks;
using MasterServerConnection.DTO.Chat;
using MasterServerConnection.Models;
using Newtonsoft.Json;

namespace MasterServerConnection.SignalR.ChatRequests
{
    public class ChatSend : Request<string>
    {
        protected override string Method => "chat_send";

        private string _message;
        private int _chatId;
        
        public ChatSend SetData(string message, int chatId)
        {
            _message = message;
            _chatId = chatId;
            return this;
        }
        
        protected override Task ConnectionSend()
        {
            // The argument order is message, then chat id.
            return Connection.SendAsync(Method, _message, _chatId);
        }
    }
}
