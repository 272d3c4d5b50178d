// Stand-in for the game's master server: its records, with the JSON field names the client reads.
using System;
using System.Collections.Generic;

namespace MasterServer
{
    /// <summary>
    /// The answer to a call: Error is "" on success and says why otherwise.
    /// </summary>
    public class Response
    {
        public string Method;
        public object Payload;
        public string Error = "";
    }

    public class User
    {
        public int Id;
        public string Token;
        public string Nickname;
        public string LastPosition;
        public string SkinData;
        public int Rating;
        public List<int> ClubInvitations = new List<int>();
        public int ClubId;
        public Club Club;
    }

    public class Club
    {
        public int Id;
        public string FullName;
        public string Logo;
        public string Tag;
        public string Description;
        public bool Closed;
        public int MinLevel;
        public User President;
        public User VicePresident0;
        public User VicePresident1;
        public List<User> Members = new List<User>();
        public string MoneyData = "";
        public string BaseData = "";
        public int MaxMembers;
        public ChatRoom ChatRoom;
    }

    public class ClubList
    {
        public List<Club> Clubs = new List<Club>();
    }

    /// <summary>
    /// A stored room has no ChatMessages; chat_load answers with a copy that holds them.
    /// </summary>
    public class ChatRoom
    {
        public int Id;
        public string Name;
        public List<ChatMessage> ChatMessages;
    }

    public class ChatMessage
    {
        public int Id;
        public string Message;
        public DateTime Timestamp;
        public User User;
        public ChatRoom ChatRoom;
    }

    public class ClubCreateDto
    {
        public string FullName;
        public string Logo;
        public string Tag;
        public string Description;
        public bool Closed;
        public int MinLevel;
    }

    public class ClubJoinDto
    {
        public int ClubId;
    }
}
