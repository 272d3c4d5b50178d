// Stand-in for the game's master server: users, clubs and chat rooms in memory, behind one lock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MasterServer
{
    /// <summary>
    /// A call the rules refuse; its message becomes the answer's Error.
    /// </summary>
    public class Refusal : Exception
    {
        public Refusal(string message) : base(message)
        {
        }
    }

    public class MasterState
    {
        public const int GlobalRoomId = 17;
        public const int ClubMaxMembers = 20;
        public const int RoomHistory = 100;
        public const int MessageMaxLength = 500;

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            NullValueHandling = NullValueHandling.Ignore
        };

        // The user whose own Token may be written by the serialization running on this thread.
        [ThreadStatic] private static int _viewerId;

        private readonly object _lock = new object();
        private readonly Dictionary<string, User> _usersByDevice = new Dictionary<string, User>();
        private readonly Dictionary<int, User> _users = new Dictionary<int, User>();
        private readonly Dictionary<int, Club> _clubs = new Dictionary<int, Club>();
        private readonly Dictionary<int, ChatRoom> _rooms = new Dictionary<int, ChatRoom>();
        private readonly Dictionary<int, List<ChatMessage>> _messages = new Dictionary<int, List<ChatMessage>>();
        private int _nextUserId = 1;
        private int _nextClubId = 1;
        private int _nextRoomId = GlobalRoomId + 1;
        private int _nextMessageId = 1;

        public MasterState()
        {
            AddRoom(GlobalRoomId, "Global");
        }

        public static bool IsViewer(User user)
        {
            return user.Id != 0 && user.Id == _viewerId;
        }

        /// <summary>
        /// Runs one call under the lock and gives the JSON of its answer. The caller's own user
        /// is the viewer; a call may name another one (user_get by token does).
        /// </summary>
        public string Run(string method, string deviceId, Func<object> call)
        {
            lock (_lock)
            {
                Response response = new Response { Method = method };
                _viewerId = FindByDevice(deviceId)?.Id ?? 0;
                try
                {
                    response.Payload = call();
                }
                catch (Refusal refusal)
                {
                    response.Error = refusal.Message;
                }
                try
                {
                    return JsonConvert.SerializeObject(response, JsonSettings);
                }
                finally
                {
                    _viewerId = 0;
                }
            }
        }

        /// <summary>
        /// Serializes under the lock, writing only the viewer's own Token (0: nobody's).
        /// </summary>
        public string ToJson(object value, int viewerId)
        {
            lock (_lock)
            {
                int before = _viewerId;
                _viewerId = viewerId;
                try
                {
                    return JsonConvert.SerializeObject(value, JsonSettings);
                }
                finally
                {
                    _viewerId = before;
                }
            }
        }

        // ---- users ----

        public User Login(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId))
            {
                throw new Refusal("No device: call set_token first");
            }
            User user = FindByDevice(deviceId);
            if (user == null)
            {
                user = new User
                {
                    Id = _nextUserId++,
                    Token = Guid.NewGuid().ToString("N"),
                    LastPosition = "",
                    SkinData = ""
                };
                user.Nickname = "Guest" + user.Id;
                _users.Add(user.Id, user);
                _usersByDevice.Add(deviceId, user);
            }
            _viewerId = user.Id;
            return user;
        }

        public User GetByToken(string token)
        {
            User user = string.IsNullOrEmpty(token) ? null : _users.Values.FirstOrDefault(u => u.Token == token);
            if (user == null)
            {
                throw new Refusal("No user with this token");
            }
            // Whoever holds the token may read it back.
            _viewerId = user.Id;
            return user;
        }

        public User GetById(int id)
        {
            return FindUser(id);
        }

        public string SetNickname(string deviceId, string nick)
        {
            User user = Caller(deviceId);
            nick = nick?.Trim();
            if (string.IsNullOrEmpty(nick))
            {
                throw new Refusal("The nickname is empty");
            }
            if (_users.Values.Any(u => u != user && string.Equals(u.Nickname, nick, StringComparison.OrdinalIgnoreCase)))
            {
                throw new Refusal("The nickname " + nick + " is taken by another user");
            }
            user.Nickname = nick;
            return nick;
        }

        public string SetSkin(string deviceId, string json)
        {
            User user = Caller(deviceId);
            try
            {
                JObject.Parse(json ?? "");
            }
            catch (JsonReaderException)
            {
                throw new Refusal("The skin data is not a JSON object");
            }
            user.SkinData = json;
            return json;
        }

        public string SetLastPosition(string deviceId, string text)
        {
            User user = Caller(deviceId);
            // The client reads it back by dropping brackets and spaces and splitting on commas.
            string[] parts = (text ?? "").Replace("(", "").Replace(")", "").Replace(" ", "").Split(',');
            if (parts.Length != 3 || !parts.All(p => float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
            {
                throw new Refusal("The position should be three numbers, such as (1.00, 2.00, 3.00)");
            }
            user.LastPosition = text;
            return text;
        }

        // ---- chat ----

        public ChatRoom LoadChat(string deviceId, int roomId)
        {
            ChatRoom room = Room(deviceId, roomId);
            return new ChatRoom { Id = room.Id, Name = room.Name, ChatMessages = _messages[room.Id].ToList() };
        }

        public ChatMessage SendChat(string deviceId, string text, int roomId)
        {
            User user = Caller(deviceId);
            ChatRoom room = Room(deviceId, roomId);
            text = text?.Trim();
            if (string.IsNullOrEmpty(text))
            {
                throw new Refusal("The message is empty");
            }
            if (text.Length > MessageMaxLength)
            {
                throw new Refusal("The message is longer than " + MessageMaxLength + " characters");
            }
            ChatMessage message = new ChatMessage
            {
                Id = _nextMessageId++,
                Message = text,
                Timestamp = DateTime.UtcNow,
                User = user,
                ChatRoom = room
            };
            List<ChatMessage> history = _messages[room.Id];
            history.Add(message);
            if (history.Count > RoomHistory)
            {
                history.RemoveAt(0);
            }
            return message;
        }

        // ---- clubs ----

        public Club CreateClub(string deviceId, string json)
        {
            User user = Caller(deviceId);
            ClubCreateDto dto = ReadDto<ClubCreateDto>(json);
            CheckToken(user, dto.Token);
            if (user.Club != null)
            {
                throw new Refusal("You are already in the club " + user.Club.FullName);
            }
            string name = dto.FullName?.Trim();
            string tag = dto.Tag?.Trim();
            if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(tag))
            {
                throw new Refusal("A club needs a name and a tag");
            }
            if (_clubs.Values.Any(c => string.Equals(c.FullName, name, StringComparison.OrdinalIgnoreCase)))
            {
                throw new Refusal("A club named " + name + " already exists");
            }
            Club club = new Club
            {
                Id = _nextClubId++,
                FullName = name,
                Logo = dto.Logo,
                Tag = tag,
                Description = dto.Description ?? "",
                Closed = dto.Closed,
                MinLevel = dto.MinLevel,
                President = user,
                MaxMembers = ClubMaxMembers,
                ChatRoom = AddRoom(_nextRoomId++, name)
            };
            _clubs.Add(club.Id, club);
            AddMember(club, user);
            return club;
        }

        public Club GetClub(int id)
        {
            return FindClub(id);
        }

        public ClubList GetClubList()
        {
            return new ClubList { Clubs = _clubs.Values.ToList() };
        }

        public string Invite(string deviceId, int userId)
        {
            User user = Caller(deviceId);
            Club club = LeadersClub(user, false);
            User invitee = FindUser(userId);
            if (invitee.Club != null)
            {
                throw new Refusal(invitee.Nickname + " is already in a club");
            }
            if (invitee.ClubInvitations.Contains(club.Id))
            {
                throw new Refusal(invitee.Nickname + " is already invited to " + club.FullName);
            }
            CheckRoom(club);
            invitee.ClubInvitations.Add(club.Id);
            return "Invited " + invitee.Nickname + " to " + club.FullName;
        }

        public string Join(string deviceId, string json)
        {
            User user = Caller(deviceId);
            ClubJoinDto dto = ReadDto<ClubJoinDto>(json);
            CheckToken(user, dto.Token);
            if (user.Club != null)
            {
                throw new Refusal("You are already in the club " + user.Club.FullName);
            }
            Club club = FindClub(dto.ClubId);
            if (club.Closed && !user.ClubInvitations.Contains(club.Id))
            {
                throw new Refusal("The club " + club.FullName + " is closed and you are not invited");
            }
            CheckRoom(club);
            AddMember(club, user);
            return "Joined " + club.FullName;
        }

        public string Leave(string deviceId)
        {
            User user = Caller(deviceId);
            Club club = user.Club;
            if (club == null)
            {
                throw new Refusal("You are not in a club");
            }
            RemoveMember(club, user);
            if (club.Members.Count == 0)
            {
                Disband(club);
                return "Left " + club.FullName + ", which had no members left and is closed down";
            }
            if (club.President == user)
            {
                // The presidency passes to a vice, or else to the longest-standing member.
                User heir = club.VicePresident0 ?? club.VicePresident1 ?? club.Members[0];
                ClearVice(club, heir);
                club.President = heir;
            }
            return "Left " + club.FullName;
        }

        public string RejectInvite(string deviceId, int clubId)
        {
            User user = Caller(deviceId);
            if (!user.ClubInvitations.Remove(clubId))
            {
                throw new Refusal("You have no invitation to the club " + clubId);
            }
            return "Rejected the invitation to the club " + clubId;
        }

        public string Kick(string deviceId, int userId)
        {
            User user = Caller(deviceId);
            Club club = LeadersClub(user, false);
            User member = Member(club, userId);
            if (member == user)
            {
                throw new Refusal("You cannot kick yourself; leave the club instead");
            }
            if (club.President == member)
            {
                throw new Refusal("The president cannot be kicked");
            }
            if (club.President != user && IsVice(club, member))
            {
                throw new Refusal("Only the president may remove a vice president");
            }
            RemoveMember(club, member);
            return "Kicked " + member.Nickname + " from " + club.FullName;
        }

        public string SetVice(string deviceId, int userId)
        {
            User user = Caller(deviceId);
            Club club = LeadersClub(user, true);
            User member = Member(club, userId);
            if (club.President == member)
            {
                throw new Refusal("The president cannot be a vice president");
            }
            if (IsVice(club, member))
            {
                throw new Refusal(member.Nickname + " is already a vice president");
            }
            if (club.VicePresident0 == null)
            {
                club.VicePresident0 = member;
            }
            else if (club.VicePresident1 == null)
            {
                club.VicePresident1 = member;
            }
            else
            {
                throw new Refusal("Both vice president seats are taken");
            }
            return member.Nickname + " is now a vice president";
        }

        public string ResetVice(string deviceId, int userId)
        {
            User user = Caller(deviceId);
            Club club = LeadersClub(user, true);
            User member = Member(club, userId);
            if (!IsVice(club, member))
            {
                throw new Refusal(member.Nickname + " is not a vice president");
            }
            ClearVice(club, member);
            return member.Nickname + " is no longer a vice president";
        }

        // ---- helpers ----

        private User FindByDevice(string deviceId)
        {
            if (deviceId == null)
            {
                return null;
            }
            _usersByDevice.TryGetValue(deviceId, out User user);
            return user;
        }

        private User Caller(string deviceId)
        {
            if (string.IsNullOrEmpty(deviceId))
            {
                throw new Refusal("No device: call set_token first");
            }
            User user = FindByDevice(deviceId);
            if (user == null)
            {
                throw new Refusal("Not logged in: call user_login first");
            }
            return user;
        }

        private User FindUser(int id)
        {
            if (!_users.TryGetValue(id, out User user))
            {
                throw new Refusal("No user with id " + id);
            }
            return user;
        }

        private Club FindClub(int id)
        {
            if (!_clubs.TryGetValue(id, out Club club))
            {
                throw new Refusal("No club with id " + id);
            }
            return club;
        }

        /// <summary>
        /// The room, if the caller may use it: the global room is everyone's, a club's room its
        /// members'.
        /// </summary>
        private ChatRoom Room(string deviceId, int roomId)
        {
            if (!_rooms.TryGetValue(roomId, out ChatRoom room))
            {
                throw new Refusal("No chat room with id " + roomId);
            }
            if (room.Id != GlobalRoomId && Caller(deviceId).Club?.ChatRoom != room)
            {
                throw new Refusal("The chat room " + roomId + " belongs to a club you are not in");
            }
            return room;
        }

        private ChatRoom AddRoom(int id, string name)
        {
            ChatRoom room = new ChatRoom { Id = id, Name = name };
            _rooms.Add(id, room);
            _messages.Add(id, new List<ChatMessage>());
            return room;
        }

        /// <summary>
        /// The caller's club, if the caller leads it: as its president, or as a vice when a vice
        /// is enough.
        /// </summary>
        private static Club LeadersClub(User user, bool presidentOnly)
        {
            Club club = user.Club;
            if (club == null)
            {
                throw new Refusal("You are not in a club");
            }
            if (club.President == user || (!presidentOnly && IsVice(club, user)))
            {
                return club;
            }
            throw new Refusal(presidentOnly
                ? "Only the president may do this"
                : "Only the president or a vice president may do this");
        }

        private static User Member(Club club, int userId)
        {
            User member = club.Members.FirstOrDefault(m => m.Id == userId);
            if (member == null)
            {
                throw new Refusal("The user " + userId + " is not a member of " + club.FullName);
            }
            return member;
        }

        private static void CheckRoom(Club club)
        {
            if (club.Members.Count >= club.MaxMembers)
            {
                throw new Refusal("The club " + club.FullName + " is full");
            }
        }

        private static void CheckToken(User user, string token)
        {
            // The connection says who calls; a token in the request must agree with it.
            if (!string.IsNullOrEmpty(token) && token != user.Token)
            {
                throw new Refusal("The token does not belong to the logged-in user");
            }
        }

        private static T ReadDto<T>(string json) where T : class
        {
            T dto = null;
            try
            {
                dto = JsonConvert.DeserializeObject<T>(json ?? "", JsonSettings);
            }
            catch (JsonException)
            {
            }
            if (dto == null)
            {
                throw new Refusal("The request is not a JSON " + typeof(T).Name);
            }
            return dto;
        }

        private static bool IsVice(Club club, User user)
        {
            return club.VicePresident0 == user || club.VicePresident1 == user;
        }

        private static void ClearVice(Club club, User user)
        {
            if (club.VicePresident0 == user)
            {
                club.VicePresident0 = null;
            }
            if (club.VicePresident1 == user)
            {
                club.VicePresident1 = null;
            }
        }

        private static void AddMember(Club club, User user)
        {
            club.Members.Add(user);
            user.Club = club;
            user.ClubId = club.Id;
            user.ClubInvitations.Clear();
        }

        private static void RemoveMember(Club club, User user)
        {
            club.Members.Remove(user);
            ClearVice(club, user);
            user.Club = null;
            user.ClubId = 0;
        }

        private void Disband(Club club)
        {
            _clubs.Remove(club.Id);
            _rooms.Remove(club.ChatRoom.Id);
            _messages.Remove(club.ChatRoom.Id);
            foreach (User user in _users.Values)
            {
                user.ClubInvitations.Remove(club.Id);
            }
        }
    }
}
