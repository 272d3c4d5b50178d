// The master server stand-in through the project's own request classes, each on a hub connection of its own.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MasterServerConnection.DTO.Club;
using MasterServerConnection.Models;
using MasterServerConnection.SignalR;
using MasterServerConnection.SignalR.ChatRequests;
using MasterServerConnection.SignalR.ClubRequests;
using MasterServerConnection.SignalR.ReceiveOnlyResponses;
using MasterServerConnection.SignalR.UserRequests;
using Microsoft.AspNetCore.SignalR.Client;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Shares the collection's single server and runs one at a time with the City tests.
    /// IAsyncLifetime lets DisposeAsync close each test's connections.
    /// </summary>
    [Collection("Game")]
    public class MasterServerTests : IAsyncLifetime
    {
        /// <summary>
        /// Bounds each awaited answer or push; WaitAsync throws TimeoutException, so a lost answer
        /// fails the test instead of hanging it.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        private readonly MasterServerFixture _server;
        /// <summary>
        /// Every client a test opened, so DisposeAsync can close them all.
        /// </summary>
        private readonly List<Client> _clients = new List<Client>();

        public MasterServerTests(MasterServerFixture server)
        {
            _server = server;
        }

        /// <summary>
        /// One device: its hub connection and one instance of each request class set on it, as
        /// SignalRConnection keeps them.
        /// </summary>
        private sealed class Client
        {
            /// <summary>
            /// One cached instance per request type. A later Request&lt;T&gt;() returns the same
            /// object with whatever was set on it before.
            /// </summary>
            private readonly Dictionary<Type, IConnection> _requests = new Dictionary<Type, IConnection>();

            /// <summary>
            /// Must be set before the first Request call, which hands it to SetConnection.
            /// </summary>
            public HubConnection Connection;

            /// <summary>
            /// The login's payload; it stays null for a client that only connected.
            /// </summary>
            public User User;

            public T Request<T>() where T : IConnection, new()
            {
                if (!_requests.TryGetValue(typeof(T), out IConnection request))
                {
                    request = new T();
                    request.SetConnection(Connection);
                    _requests.Add(typeof(T), request);
                }
                return (T)request;
            }
        }

        /// <summary>
        /// Nothing to set up; connections are made inside each test.
        /// </summary>
        public Task InitializeAsync() => Task.CompletedTask;

        /// <summary>
        /// xUnit calls this after each test, pass or fail.
        /// </summary>
        public async Task DisposeAsync()
        {
            foreach (Client client in _clients)
            {
                await client.Connection.DisposeAsync();
            }
        }

        private async Task<Client> Connect()
        {
            Client client = new Client { Connection = new HubConnectionBuilder().WithUrl(_server.Url).Build() };
            // Added before StartAsync, so a connection that fails to start is still disposed.
            _clients.Add(client);
            await client.Connection.StartAsync();
            // A fresh 32-hex-digit token per client makes each one a separate device on the
            // server. It is sent right after the connection starts and before any request.
            await client.Connection.InvokeAsync("set_token", Guid.NewGuid().ToString("N"));
            return client;
        }

        private async Task<Client> Login()
        {
            Client client = await Connect();
            // Ok asserts the login succeeded; the user is kept for later ids, tokens and
            // nicknames.
            client.User = await Ok(client.Request<UserLogin>());
            return client;
        }

        private static async Task<T> Ok<T>(Request<T> request)
        {
            // An empty Error means success.
            Response<T> response = await request.Run().WaitAsync(Timeout);
            Assert.Equal("", response.Error);
            return response.Payload;
        }

        private static async Task<string> Refused<T>(Request<T> request)
        {
            Response<T> response = await request.Run().WaitAsync(Timeout);
            // The error is returned so callers can check its text.
            Assert.False(string.IsNullOrEmpty(response.Error));
            return response.Error;
        }

        [Fact]
        public async Task LoginAndProfile()
        {
            Client ann = await Login();
            Client bob = await Login();
            User user = ann.User;
            Assert.True(user.Id > 0);
            Assert.Equal("Guest" + user.Id, user.Nickname);
            Assert.InRange(user.Token.Length, 1, 64);
            Assert.NotEqual(user.Id, bob.User.Id);
            // A second login on the same connection, so with the same token, gives back the same
            // user.
            Assert.Equal(user.Id, (await Ok(ann.Request<UserLogin>())).Id);
            // Bob reads Ann's user by her token.
            Assert.Equal(user.Id, (await Ok(bob.Request<UserGet>().SetToken(user.Token))).Id);

            string nick = "Racer" + user.Id;
            Assert.Equal(nick, await Ok(ann.Request<UserSetNickname>().SetNick(nick)));
            // A nickname already taken is refused, and the error names it.
            Assert.Contains(nick, await Refused(bob.Request<UserSetNickname>().SetNick(nick)));

            SkinData skin = default(SkinData).SetByType(SkinPartType.Hair, 3).SetByType(SkinPartType.Top, 5);
            await Ok(ann.Request<UserSetSkinData>().SetSkinData(skin));
            Vector3 position = new Vector3(12.5f, 1f, -40.25f);
            // 12.5 and −40.25 are exact binary fractions, so the exact comparison below can hold
            // after the round trip.
            await Ok(ann.Request<UserSetLastPosition>().SetData(position));

            User read = await Ok(bob.Request<UserGetById>().SetId(user.Id));
            Assert.Equal(nick, read.Nickname);
            Assert.True(read.GetSkinData == skin);
            Assert.Equal(position, read.GetLastPosition());
        }

        [Fact]
        public async Task ChatLoadSendAndReceive()
        {
            Client ann = await Login();
            Client bob = await Login();
            // A unique text, so the handler ignores other messages in room 17.
            string text = "hello " + Guid.NewGuid().ToString("N");
            TaskCompletionSource<ChatMessage> pushed = new TaskCompletionSource<ChatMessage>();
            // Subscribed before the send so the push cannot be missed. TrySetResult ignores a
            // second delivery.
            bob.Request<ChatReceive>().MessageReceived += message =>
            {
                if (message.Message == text)
                {
                    pushed.TrySetResult(message);
                }
            };

            await Ok(ann.Request<ChatSend>().SetData(text, 17));
            ChatMessage received = await pushed.Task.WaitAsync(Timeout);
            Assert.Equal(ann.User.Id, received.User.Id);
            // The push carries the sender and the room.
            Assert.Equal(17, received.ChatRoom.Id);

            ChatRoom room = await Ok(bob.Request<ChatLoad>().SetChatId(17));
            ChatMessage stored = room.ChatMessages.Single(m => m.Message == text);
            Assert.Equal(ann.User.Nickname, stored.User.Nickname);
            // The pushed and the loaded message have the same, nonzero timestamp.
            Assert.Equal(received.Timestamp, stored.Timestamp);
            Assert.NotEqual(default, stored.Timestamp);
        }

        [Fact]
        public async Task ClubCalls()
        {
            Client president = await Login();
            Client vice = await Login();
            Client member = await Login();
            Client other = await Login();
            string name = "Club " + Guid.NewGuid().ToString("N");
            // The creator comes back as president and sole member.
            Club club = await Ok(president.Request<ClubCreate>().SetDto(new ClubCreateDto { FullName = name, Tag = "CL", Closed = true, Token = president.User.Token }));
            Assert.True(club.IsPresident(president.User.Id));
            Assert.Equal(president.User.Id, club.Members.Single().Id);
            // The club's chat room is not room 17.
            Assert.NotEqual(17, club.ChatRoom.Id);
            Assert.Equal(name, (await Ok(other.Request<ClubGet>().SetId(club.Id))).FullName);
            Assert.Contains((await Ok(other.Request<ClubGetList>())).Clubs, c => c.Id == club.Id);

            // A closed club takes only the invited; an invitation may be turned down.
            ClubJoinDto join = new ClubJoinDto { ClubId = club.Id, Invited = true };
            // No invitation yet, so the closed club refuses the join.
            await Refused(member.Request<ClubJoin>().SetDto(join));
            // The president cannot invite himself.
            await Refused(president.Request<ClubInvite>().SetId(president.User.Id));
            foreach (Client invited in new[] { member, vice })
            {
                await Ok(president.Request<ClubInvite>().SetId(invited.User.Id));
            }
            // Invitations are visible when another user reads the invited user.
            Assert.Contains(club.Id, (await Ok(other.Request<UserGetById>().SetId(vice.User.Id))).ClubInvitations);
            await Ok(vice.Request<ClubRejectInvite>().SetId(club.Id));
            Assert.Empty((await Ok(other.Request<UserGetById>().SetId(vice.User.Id))).ClubInvitations);
            // The rejected invitation no longer admits the vice, until he is invited again.
            await Refused(vice.Request<ClubJoin>().SetDto(join));
            await Ok(president.Request<ClubInvite>().SetId(vice.User.Id));
            await Ok(member.Request<ClubJoin>().SetDto(join));
            await Ok(vice.Request<ClubJoin>().SetDto(join));

            // The president names vices, two seats; a vice invites and kicks, but never the president.
            await Ok(president.Request<ClubSetVice>().SetId(vice.User.Id));
            // Only the president names vices, and a plain member cannot invite.
            await Refused(vice.Request<ClubSetVice>().SetId(member.User.Id));
            await Refused(member.Request<ClubInvite>().SetId(other.User.Id));
            await Ok(vice.Request<ClubInvite>().SetId(other.User.Id));
            await Ok(other.Request<ClubJoin>().SetDto(join));
            await Ok(president.Request<ClubSetVice>().SetId(other.User.Id));
            // Both vice seats are taken, so a third is refused.
            await Refused(president.Request<ClubSetVice>().SetId(member.User.Id));
            await Refused(vice.Request<ClubKick>().SetId(president.User.Id));
            await Ok(vice.Request<ClubKick>().SetId(member.User.Id));
            // The kicked member has no club afterwards.
            Assert.False((await Ok(member.Request<UserGet>().SetToken(member.User.Token))).HasClub());
            await Ok(president.Request<ClubResetVice>().SetId(other.User.Id));
            await Ok(vice.Request<ClubLeave>());

            club = await Ok(other.Request<ClubGet>().SetId(club.Id));
            // Assert.Equal checks order too: the president first, then the other member.
            Assert.Equal(new[] { president.User.Id, other.User.Id }, club.Members.Select(m => m.Id));
            Assert.False(club.IsVice(other.User.Id));
            Assert.False(club.IsVice(vice.User.Id));
            User user = await Ok(other.Request<UserGet>().SetToken(other.User.Token));
            // The user read back carries the club's id and the club itself.
            Assert.Equal(club.Id, user.ClubId);
            Assert.Equal(name, user.Club.FullName);
        }

        [Fact]
        public async Task RefusedCallCallsOnErrorOnly()
        {
            Client ann = await Login();
            string error = null;
            bool succeeded = false;
            // Ann is in no club, so the leave is refused.
            Request<string> leave = ann.Request<ClubLeave>().OnError(e => error = e).OnSuccess(_ => succeeded = true);
            Response<string> response = await leave.Run().WaitAsync(Timeout);
            // The response echoes the method name the server answered.
            Assert.Equal("club_leave", response.Method);
            Assert.False(string.IsNullOrEmpty(response.Error));
            Assert.Equal(response.Error, error);
            Assert.False(succeeded);

            User loggedIn = null;
            // Reset so a leftover from the refused call cannot pass the check below.
            error = null;
            await ann.Request<UserLogin>().OnError(e => error = e).OnSuccess(u => loggedIn = u).Run().WaitAsync(Timeout);
            Assert.Equal(ann.User.Id, loggedIn.Id);
            // The success handler got the user, and the error handler never ran.
            Assert.Null(error);
        }
    }
}
