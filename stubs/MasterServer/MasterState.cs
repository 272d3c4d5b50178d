// Stand-in for the game's master server: users, clubs and chat rooms in memory, behind one lock.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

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

        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            NullValueHandling = NullValueHandling.Ignore
        };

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

        /// <summary>
        /// Runs one call under the lock and gives the JSON of its answer.
        /// </summary>
        public string Run(string method, Func<object> call)
        {
            lock (_lock)
            {
                Response response = new Response { Method = method };
                try
                {
                    response.Payload = call();
                }
                catch (Refusal refusal)
                {
                    response.Error = refusal.Message;
                }
                return JsonConvert.SerializeObject(response, JsonSettings);
            }
        }

        public string ToJson(object value)
        {
            lock (_lock)
            {
                return JsonConvert.SerializeObject(value, JsonSettings);
            }
        }

        // ---- users ----

        public User Login(string deviceId)
        {
            if (deviceId == null)
            {
                throw new Refusal("No device: call set_token first");
            }
            User user = FindByDevice(deviceId);
            if (user == null)
            {
                user = new User { Id = _nextUserId++, Token = Guid.NewGuid().ToString("N"), LastPosition = "", SkinData = "" };
                user.Nickname = "Guest" + user.Id;
                _users.Add(user.Id, user);
                _usersByDevice.Add(deviceId, user);
            }
            return user;
        }

        public User GetByToken(string token)
        {
            return _users.Values.FirstOrDefault(u => u.Token == token) ?? throw new Refusal("No user with this token");
        }

        public User GetById(int id)
        {
            return FindUser(id);
        }

        public string SetNickname(string deviceId, string nick)
        {
            User user = Caller(deviceId);
            if (_users.Values.Any(u => u != user && u.Nickname == nick))
            {
                throw new Refusal("The nickname " + nick + " is taken by another user");
            }
            user.Nickname = nick;
            return nick;
        }

        public string SetSkin(string deviceId, string json)
        {
            Caller(deviceId).SkinData = json;
            return json;
        }

        public string SetLastPosition(string deviceId, string text)
        {
            Caller(deviceId).LastPosition = text;
            return text;
        }

        // ---- chat ----

        public ChatRoom LoadChat(int roomId)
        {
            ChatRoom room = Room(roomId);
            return new ChatRoom { Id = room.Id, Name = room.Name, ChatMessages = _messages[room.Id].ToList() };
        }

        public ChatMessage SendChat(string deviceId, string text, int roomId)
        {
            ChatMessage message = new ChatMessage
            {
                Id = _nextMessageId++,
                Message = text,
                Timestamp = DateTime.UtcNow,
                User = Caller(deviceId),
                ChatRoom = Room(roomId)
            };
            _messages[roomId].Add(message);
            return message;
        }

        // ---- clubs ----

        public Club CreateClub(string deviceId, string json)
        {
            User user = Caller(deviceId);
            ClubCreateDto dto = JsonConvert.DeserializeObject<ClubCreateDto>(json, JsonSettings);
            Club club = new Club
            {
                Id = _nextClubId,
                FullName = dto.FullName,
                Logo = dto.Logo,
                Tag = dto.Tag,
                Description = dto.Description,
                Closed = dto.Closed,
                MinLevel = dto.MinLevel,
                President = user,
                MaxMembers = ClubMaxMembers
            };
            AddMember(club, user);
            _nextClubId++;
            club.ChatRoom = AddRoom(_nextRoomId++, dto.FullName);
            _clubs.Add(club.Id, club);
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
            Club club = LeadersClub(Caller(deviceId), false);
            User invitee = FindUser(userId);
            if (invitee.Club != null)
            {
                throw new Refusal(invitee.Nickname + " is already in a club");
            }
            if (!invitee.ClubInvitations.Contains(club.Id))
            {
                invitee.ClubInvitations.Add(club.Id);
            }
            return "Invited " + invitee.Nickname + " to " + club.FullName;
        }

        public string Join(string deviceId, string json)
        {
            User user = Caller(deviceId);
            Club club = FindClub(JsonConvert.DeserializeObject<ClubJoinDto>(json, JsonSettings).ClubId);
            if (club.Closed && !user.ClubInvitations.Contains(club.Id))
            {
                throw new Refusal("The club " + club.FullName + " is closed and you are not invited");
            }
            AddMember(club, user);
            return "Joined " + club.FullName;
        }

        public string Leave(string deviceId)
        {
            User user = Caller(deviceId);
            Club club = user.Club ?? throw new Refusal("You are not in a club");
            RemoveMember(club, user);
            return "Left " + club.FullName;
        }

        public string RejectInvite(string deviceId, int clubId)
        {
            Caller(deviceId).ClubInvitations.Remove(clubId);
            return "Rejected the invitation to the club " + clubId;
        }

        public string Kick(string deviceId, int userId)
        {
            Club club = LeadersClub(Caller(deviceId), false);
            User member = Member(club, userId);
            if (club.President == member)
            {
                throw new Refusal("The president cannot be kicked");
            }
            RemoveMember(club, member);
            return "Kicked " + member.Nickname + " from " + club.FullName;
        }

        public string SetVice(string deviceId, int userId)
        {
            Club club = LeadersClub(Caller(deviceId), true);
            User member = Member(club, userId);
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
            Club club = LeadersClub(Caller(deviceId), true);
            User member = Member(club, userId);
            ClearVice(club, member);
            return member.Nickname + " is no longer a vice president";
        }

        // ---- helpers ----

        private User FindByDevice(string deviceId)
        {
            _usersByDevice.TryGetValue(deviceId ?? "", out User user);
            return user;
        }

        private User Caller(string deviceId)
        {
            return FindByDevice(deviceId) ?? throw new Refusal("Not logged in: call set_token and user_login first");
        }

        private User FindUser(int id)
        {
            return _users.TryGetValue(id, out User user) ? user : throw new Refusal("No user with id " + id);
        }

        private Club FindClub(int id)
        {
            return _clubs.TryGetValue(id, out Club club) ? club : throw new Refusal("No club with id " + id);
        }

        private ChatRoom Room(int roomId)
        {
            return _rooms.TryGetValue(roomId, out ChatRoom room) ? room : throw new Refusal("No chat room with id " + roomId);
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
            Club club = user.Club ?? throw new Refusal("You are not in a club");
            if (club.President == user || (!presidentOnly && (club.VicePresident0 == user || club.VicePresident1 == user)))
            {
                return club;
            }
            throw new Refusal(presidentOnly ? "Only the president may do this" : "Only the president or a vice president may do this");
        }

        private static User Member(Club club, int userId)
        {
            return club.Members.FirstOrDefault(m => m.Id == userId) ?? throw new Refusal("The user " + userId + " is not a member of " + club.FullName);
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
            if (user.Club != null)
            {
                throw new Refusal("You are already in the club " + user.Club.FullName);
            }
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
    }
}
