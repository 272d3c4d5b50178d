/*
 * Serializable chat message carrying its text, send time, author and the room it belongs to.
 */
using System;
using UnityEngine;

namespace MasterServerConnection.Models
{
    [Serializable]
    public class ChatMessage : IDataModel
    {
        public int Id;
        public string Message;
        public DateTime Timestamp;
        public User User;
        public ChatRoom ChatRoom;
    }
}
