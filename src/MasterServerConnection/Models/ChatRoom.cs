/*
 * Serializable chat room holding its id, name and message collection. ToMessageCreation turns the
 * stored messages into UI message records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CharacterLogic.PlayerUI.ChatUI;
using UnityEngine;

namespace MasterServerConnection.Models
{
    [Serializable]
    public class ChatRoom : IDataModel
    {
        public int Id;
        public string Name;
        public ICollection<ChatMessage> ChatMessages;

        public List<MessageCreation> ToMessageCreation(ChatType type)
        {
            // Maps messages one to one in collection order and tags every record with the given
            // type. ChatMessages and each message's User must be non-null, or the projection
            // throws.
            return ChatMessages.Select(m => new MessageCreation
            {
                ChatType = type,
                Sender = m.User.Nickname,
                Text = m.Message,
                Time = m.Timestamp
            }).ToList();
        }
    }
}
