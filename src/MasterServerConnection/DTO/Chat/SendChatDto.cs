/*
 * Serializable payload holding a sender token, a chat id, a recipient id and the message text.
 */
using MasterServerConnection.Models;

namespace MasterServerConnection.DTO.Chat
{
    [System.Serializable]
    public class SendChatDto
    {
        public string Token;
        public int ChatId;
        public int RecipientId;
        public string Message;
    }
}
