/*
 * Sends chat_load with one chat id, and the base Request parses the answer as a ChatRoom.
 * SetChatId must come before Run, because the id is read only when sending.
 */
using System.Threading.Tasks;
using MasterServerConnection.Models;

namespace MasterServerConnection.SignalR.ChatRequests
{
    public class ChatLoad : Request<ChatRoom>
    {
        protected override string Method => "chat_load";
        /// <summary>
        /// Stays 0 until SetChatId is called, and keeps its value for later runs of this shared
        /// instance.
        /// </summary>
        private int _chatId;
        public ChatLoad SetChatId(int id)
        {
            _chatId = id;
            return this;
        }
        
        protected override Task ConnectionSend()
        {
            return Connection.SendAsync(Method, _chatId);
        }
    }
}
