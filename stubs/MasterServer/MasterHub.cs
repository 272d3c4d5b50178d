// Stand-in for the game's master server: the hub; each call is answered to its caller under its own name.
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR;

namespace MasterServer
{
    /// <summary>
    /// Each method answers the caller by invoking the same method name with one string: the JSON
    /// of {Method, Payload, Error}. The device set by set_token says who the caller is.
    /// </summary>
    public class MasterHub : Hub
    {
        private const string DeviceKey = "device";
        private readonly MasterState _state;

        public MasterHub(MasterState state)
        {
            _state = state;
        }

        private string Device => Context.Items.TryGetValue(DeviceKey, out object device) ? (string)device : null;

        [HubMethodName("set_token")]
        public Task SetToken(string deviceId)
        {
            return Answer("set_token", () =>
            {
                Context.Items[DeviceKey] = deviceId;
                return "Device " + deviceId + " set";
            });
        }

        [HubMethodName("user_login")]
        public Task UserLogin()
        {
            return Answer("user_login", () => _state.Login(Device));
        }

        [HubMethodName("user_get")]
        public Task UserGet(string token)
        {
            return Answer("user_get", () => _state.GetByToken(token));
        }

        [HubMethodName("user_get_by_id")]
        public Task UserGetById(int id)
        {
            return Answer("user_get_by_id", () => _state.GetById(id));
        }

        [HubMethodName("user_set_nickname")]
        public Task UserSetNickname(string nick)
        {
            return Answer("user_set_nickname", () => _state.SetNickname(Device, nick));
        }

        [HubMethodName("user_set_skin")]
        public Task UserSetSkin(string json)
        {
            return Answer("user_set_skin", () => _state.SetSkin(Device, json));
        }

        [HubMethodName("user_set_last_position")]
        public Task UserSetLastPosition(string text)
        {
            return Answer("user_set_last_position", () => _state.SetLastPosition(Device, text));
        }

        [HubMethodName("chat_load")]
        public Task ChatLoad(int roomId)
        {
            return Answer("chat_load", () => _state.LoadChat(roomId));
        }

        /// <summary>
        /// Stores the message and pushes chat_receive to every connection before answering.
        /// </summary>
        [HubMethodName("chat_send")]
        public async Task ChatSend(string message, int roomId)
        {
            string pushed = null;
            string answer = _state.Run("chat_send", () =>
            {
                ChatMessage sent = _state.SendChat(Device, message, roomId);
                pushed = _state.ToJson(sent);
                return "Sent";
            });
            if (pushed != null)
            {
                await Clients.All.SendAsync("chat_receive", pushed);
            }
            await Clients.Caller.SendAsync("chat_send", answer);
        }

        [HubMethodName("club_create")]
        public Task ClubCreate(string json)
        {
            return Answer("club_create", () => _state.CreateClub(Device, json));
        }

        [HubMethodName("club_get")]
        public Task ClubGet(int id)
        {
            return Answer("club_get", () => _state.GetClub(id));
        }

        [HubMethodName("club_get_list")]
        public Task ClubGetList()
        {
            return Answer("club_get_list", () => _state.GetClubList());
        }

        [HubMethodName("club_invite")]
        public Task ClubInvite(int userId)
        {
            return Answer("club_invite", () => _state.Invite(Device, userId));
        }

        [HubMethodName("club_join")]
        public Task ClubJoin(string json)
        {
            return Answer("club_join", () => _state.Join(Device, json));
        }

        [HubMethodName("club_leave")]
        public Task ClubLeave()
        {
            return Answer("club_leave", () => _state.Leave(Device));
        }

        [HubMethodName("club_reject_invite")]
        public Task ClubRejectInvite(int clubId)
        {
            return Answer("club_reject_invite", () => _state.RejectInvite(Device, clubId));
        }

        [HubMethodName("club_kick")]
        public Task ClubKick(int userId)
        {
            return Answer("club_kick", () => _state.Kick(Device, userId));
        }

        [HubMethodName("club_set_vice")]
        public Task ClubSetVice(int userId)
        {
            return Answer("club_set_vice", () => _state.SetVice(Device, userId));
        }

        [HubMethodName("club_reset_vice")]
        public Task ClubResetVice(int userId)
        {
            return Answer("club_reset_vice", () => _state.ResetVice(Device, userId));
        }

        private Task Answer(string method, Func<object> call)
        {
            return Clients.Caller.SendAsync(method, _state.Run(method, call));
        }
    }
}
