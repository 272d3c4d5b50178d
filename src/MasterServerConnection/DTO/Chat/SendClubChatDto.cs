/*
 * Payload pairing a sender token and a club id with the message text for a club chat.
 */
using MasterServerConnection.Models;

namespace MasterServerConnection.DTO.Chat
{
    public class SendClubChatDto
    {
        public string Token;
        public int ClubId;
        public string Message;
    }
}
