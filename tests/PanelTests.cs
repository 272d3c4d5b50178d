// The City's player panels driven as a player, with a second master-server user on its own connection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CharacterLogic;
using CharacterLogic.NetworkedData;
using CharacterLogic.PlayerUI.InboxUI;
using CharacterLogic.PlayerUI.ChatUI;
using Fusion;
using LocalSaveSystem;
using MasterServerConnection;
using MasterServerConnection.SignalR.ReceiveOnlyResponses;
using MasterServerConnection.Models;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>
    /// Drives the City's chat, clubs, profile and inbox panels of a client that Enter logs in as a
    /// guest and walks into the City. Meanwhile, Other users seed clubs, messages and invitations
    /// and read back server state, each on its own SignalR connection to the same master server.
    /// Other.Call pairs each hub call with the reply of the same name and fails on any error text.
    /// The UI is reached by object path: Has turns Game.Find's ArgumentException into false, and
    /// TextOf, Messages and Rows read what is on screen. Some steps go past the UI, invoking
    /// networked RPCs through NetworkRunner.InvokeRpc or reading a private event field by
    /// reflection.
    /// </summary>
    [Collection("Game")]
    public class PanelTests
    {
        private readonly MasterServerFixture _server;

        public PanelTests(MasterServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public void ChatMergesBothRoomsByTimeSendsAndShowsEachPushedMessageOnce()
        {
            // The two users share a club: a creates it open and b joins. Then b and a interleave
            // sends, so the global room and the club room each hold part of the order g1, c1, g2.
            using var a = new Other(_server.Url, "chat-a");
            using var b = new Other(_server.Url, "chat-b");
            JToken club = a.Call("club_create", ClubJson("Chatters", false));
            int clubRoom = (int)club["ChatRoom"]["Id"];
            b.Call("club_join", new JObject { ["ClubId"] = (int)club["Id"] }.ToString());
            b.Call("chat_send", "g1", ChatPanel.GLOBAL_CHAT_ID);
            a.Call("chat_send", "c1", clubRoom);
            b.Call("chat_send", "g2", ChatPanel.GLOBAL_CHAT_ID);

            using TestGame game = Enter("chat-a");
            game.Run("click ChatButton");
            // Keeps the last word of each line, so "b: g1" gives "g1". Only the three seeded texts
            // are kept, so other messages in the global room don't upset the count.
            Func<string[]> mine = () => Messages().Select(m => m.Substring(m.LastIndexOf(' ') + 1)).Where(m => m is "g1" or "c1" or "g2").ToArray();
            game.Until(() => mine().Length == 3);
            // The two rooms are merged by send time, not shown room by room.
            Assert.Equal(new[] { "g1", "c1", "g2" }, mine());
            Assert.True(Has("Chat/Body/Club"));

            // b's message reaches the open panel only as a push, while "mine" goes through the
            // input field.
            b.Call("chat_send", "live", clubRoom);
            game.Run("click Chat/Body/Club", "type Chat/Body/Input mine", "click Chat/Body/Send");
            game.Until(() => Messages().Any(m => m.EndsWith(": live")) && Messages().Any(m => m.EndsWith(": mine")));
            int shown = Messages().Count;
            // The history holds the pushed messages too: offered again, they are dropped.
            var factory = UnityEngine.Object.FindObjectsOfType<MessageFactory>().First(f => f.gameObject.activeInHierarchy);
            // The club history, fetched through a, already holds "live" and "mine". When fed back
            // to the factory, each message is recognized as shown, so the count stays the same.
            var history = JsonConvert.DeserializeObject<ChatRoom>(a.Call("chat_load", clubRoom).ToString(), Settings);
            history.ToMessageCreation(ChatType.Club).ForEach(factory.CreateMessage);
            game.Frames(0.2f);
            Assert.Equal(shown, Messages().Count);

            // The session ends and the City comes back: only the new panel takes pushed messages.
            Func<Delegate[]> handlers = () => ((Delegate)typeof(ChatReceive).GetField("MessageReceived", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(MasterAPI.Receive<ChatReceive>()))?.GetInvocationList() ?? Array.Empty<Delegate>();
            ChatPanel before = (ChatPanel)Assert.Single(handlers()).Target;
            game.Run("shutdown");
            // before == null uses Unity's object equality, which turns true once the panel is
            // destroyed. The cast to object makes the Target comparison a reference comparison.
            game.Until(() => before == null && handlers().Any(h => h.Target != (object)before));
            game.Frames(0.2f);
            // After the reload there is still exactly one subscriber, and it is a different panel,
            // so the destroyed one no longer receives.
            Assert.NotSame(before, Assert.Single(handlers()).Target);
        }

        [Fact]
        public void ClubsListJoinLeaveCreateRolesAndRefusals()
        {
            using var b = new Other(_server.Url, "club-b");
            using var c = new Other(_server.Url, "club-c");
            b.Call("club_create", ClubJson("Bees", false));
            c.Call("club_create", ClubJson("Hornets", true));
            using TestGame game = Enter("club-a");
            game.Run("click ClubsButton");
            game.Until(() => Has("List/Body/Clubs/ClubRow(Clone)"));
            // A player without a club gets no club room in chat and no club body in the panel.
            Assert.False(ClubTab(game) || Has("Club/Body"));

            // A closed club refuses: the refusal shows in the error sub-panel.
            OpenClub("Hornets");
            game.Until(() => Has("Club/Body/Join"));
            game.Run("click Club/Body/Join");
            // The refusal comes back from the server, so the test polls until the error text
            // mentions "closed".
            game.Until(() => TextOf("Clubs/Body/Error/Body/Text").Contains("closed"));
            game.Run("click Clubs/Body/Error/Body/Ok", "click Clubs/Body/Close", "click ClubsButton");

            // Joining Bees: the club replaces the list; a plain member sees no row buttons.
            game.Until(() => Has("List/Body/Clubs/ClubRow(Clone)"));
            OpenClub("Bees");
            game.Until(() => Has("Club/Body/Join"));
            game.Run("click Club/Body/Join");
            game.Until(() => Has("Club/Body/Leave"));
            // A plain member sees the President marker on b's row but no Kick or SetVice buttons.
            Assert.True(Has("Member(Clone)/President") && !Has("Member(Clone)/Kick") && !Has("Member(Clone)/SetVice"));
            Assert.True(ClubTab(game));

            // Leaving goes back to the list; creating shows the new club with its president.
            game.Run("click Club/Body/Leave");
            game.Until(() => Has("List/Body/Create"));
            Assert.False(ClubTab(game));
            // A create form left open goes when the panel opens again.
            game.Run("click List/Body/Create", "click Clubs/Body/Close", "click ClubsButton");
            game.Until(() => Has("List/Body/Create"));
            Assert.False(Has("Create/Body/Name"));
            game.Run("click List/Body/Create", "type Create/Body/Name Wasps", "type Create/Body/Tag WAS", "click Create/Body/Create");
            game.Until(() => Has("Club/Body/Leave"));
            Assert.Equal("Wasps [WAS]", TextOf("Club/Body/Name"));

            // The president sets and resets a vice and kicks a member.
            c.Call("club_leave");
            c.Call("club_join", new JObject { ["ClubId"] = LocalData.User.ClubId }.ToString());
            // Closing and reopening the panel reloads the member list, so c's row appears.
            game.Run("click Clubs/Body/Close", "click ClubsButton");
            game.Until(() => Has("Member(Clone)/SetVice"));
            Assert.True(Has("Member(Clone)/Kick") && !Has("Member(Clone)/ResetVice"));
            game.Run("click Member(Clone)/SetVice");
            game.Until(() => Has("Member(Clone)/ResetVice"));
            // Once c is vice, its row shows Vice and neither Kick nor SetVice, so the vice role
            // must be reset before a kick.
            Assert.True(Has("Member(Clone)/Vice") && !Has("Member(Clone)/Kick") && !Has("Member(Clone)/SetVice"));
            game.Run("click Member(Clone)/ResetVice");
            game.Until(() => Has("Member(Clone)/SetVice"));
            game.Run("click Member(Clone)/Kick");
            game.Until(() => !Has("Member(Clone)/Kick") && Has("Club/Body/Leave"));
            // The server now has c with ClubId 0, and the count reads one member out of a maximum
            // of 20.
            Assert.Equal(0, (int)c.Call("user_login")["ClubId"]);
            Assert.Equal("1/20", TextOf("Club/Body/Members"));
        }

        [Fact]
        public void LabelClickOpensTheProfileWithInviteOnlyWhenAllowedAndRaceStates()
        {
            using var b = new Other(_server.Url, "profile-b");
            using TestGame game = Enter("profile-a");
            game.Run("join " + b.LoginToken);
            game.Until(() => Label(b.Nickname) != null);
            // Of the two characters' race data, b's is the one this client has no input authority
            // over.
            CharacterRacesData other = UnityEngine.Object.FindObjectsOfType<CharacterRacesData>().Single(r => !r.HasInputAuthority);

            // Without a club of its own the player cannot invite; a race request waits until closed.
            Label(b.Nickname).GetComponent<Button>().OnPointerClick(null);
            game.Until(() => TextOf("Profile/Body/Content/Nickname") == b.Nickname);
            Assert.False(Game.Find("Profile/Body/Actions/Invite").GetComponent<Button>().interactable);
            game.Run("click Profile/Body/Actions/RaceButton");
            // The request lands on b's race data at once and the panel shows Waiting; closing the
            // panel removes the request.
            Assert.True(Has("Profile/Body/Race/Body/Waiting") && other.RaceRequests.Count == 1);
            game.Run("click Profile/Body/Race/Body/Close");
            Assert.Empty(other.RaceRequests);
            game.Run("click Profile/Body/Close");

            // The president of a club may invite a player without one; the label shows the club tag.
            game.Run("click ClubsButton");
            game.Until(() => Has("List/Body/Create"));
            game.Run("click List/Body/Create", "type Create/Body/Name Profilers", "type Create/Body/Tag PRO", "click Create/Body/Create");
            game.Until(() => Has("Club/Body/Leave"));
            game.Run("click Clubs/Body/Close", "wait 0.1");
            Assert.Contains("[PRO]", Game.Find("Pedestrian/Label/Nickname").GetComponent<TMP_Text>().text);
            Label(b.Nickname).GetComponent<Button>().OnPointerClick(null);
            game.Until(() => Has("Profile/Body/Content/Nickname") && Game.Find("Profile/Body/Actions/Invite").GetComponent<Button>().interactable);
            game.Run("click Profile/Body/Actions/Invite");
            // The invitation is checked on the server by polling b's user_login until
            // ClubInvitations lists the player's club.
            game.Until(() => b.Call("user_login")["ClubInvitations"].Values<int>().Contains(LocalData.User.ClubId));

            // The other player rejects a race request: the profile says so.
            game.Run("click Profile/Body/Actions/RaceButton");
            // The RPC is invoked on b's race data with the pending request, as if b had rejected
            // it.
            NetworkRunner.InvokeRpc(other, "RPC_RejectRace", other.RaceRequests[0]);
            Assert.True(Has("Profile/Body/Race/Body/Rejected") && !Has("Profile/Body/Race/Body/Waiting"));
        }

        [Fact]
        public void InboxCountsInvitationsAndRaceRequestsRejectsAndAcceptingOneClearsAll()
        {
            using var a = new Other(_server.Url, "inbox-a");
            var clubs = new Dictionary<string, int>();
            var others = new List<Other>();
            foreach (string name in new[] { "Reds", "Greens", "Blues" })
            {
                var president = new Other(_server.Url, "inbox-" + name);
                others.Add(president);
                // Each president creates a closed club and invites a, so a starts with three
                // invitations. clubs maps each club name to its id.
                clubs[name] = (int)president.Call("club_create", ClubJson(name, true))["Id"];
                president.Call("club_invite", a.Id);
            }

            using TestGame game = Enter("inbox-a");
            Assert.Equal("3", Count());
            game.Run("click InboxButton");
            game.Until(() => Rows().Length == 3);

            // A race request from a player in the session joins the count and is rejected from the inbox.
            game.Run("join " + others[0].LoginToken);
            game.Until(() => UnityEngine.Object.FindObjectsOfType<CharacterRacesData>().Length == 2);
            CharacterRacesData racer = UnityEngine.Object.FindObjectsOfType<CharacterRacesData>().Single(r => !r.HasInputAuthority);
            // The Reds president's character asks a, by its master-server id, to race.
            NetworkRunner.InvokeRpc(racer, "RPC_RequestRace", a.Id);
            game.Until(() => Rows().Length == 4);
            Assert.Equal("4", Count());
            game.Run("click RaceRequest(Clone)/Reject");
            game.Until(() => Rows().Length == 3);
            Assert.Equal("3", Count());

            // Rejecting drops one invitation on the server; accepting another joins that club and clears them all.
            ClickInvitation("Blues", "Reject");
            game.Until(() => Rows().Length == 2);
            Assert.Equal("2", Count());
            Assert.DoesNotContain(clubs["Blues"], a.Call("user_login")["ClubInvitations"].Values<int>());
            ClickInvitation("Greens", "Accept");
            // Accepting Greens clears every row, including the Reds invitation, and shows the
            // empty note.
            game.Until(() => Rows().Length == 0 && Has("Inbox/Body/Content/Empty"));
            Assert.Equal("", Count());
            Assert.Equal(clubs["Greens"], LocalData.User.ClubId);
            Assert.Equal(clubs["Greens"], (int)a.Call("user_login")["ClubId"]);
            others.ForEach(o => o.Dispose());
        }

        private static GameObject Label(string nickname)
        {
            // StartsWith lets the label carry text after the nickname. The result is null until
            // such a label exists, which Until waits on.
            return Engine.SceneObjects().FirstOrDefault(go => go.name == "Nickname" && go.GetComponent<Button>() != null
                && go.GetComponent<TMP_Text>().text.StartsWith(nickname));
        }

        /// <summary>
        /// The local player's notification count, and "" while its icon is hidden.
        /// </summary>
        private static string Count()
        {
            // Passing true includes inactive objects, so the count text is found even while its
            // icon is hidden.
            TMP_Text count = CharacterRoot.Local.Facade.FindPanel<InboxPanel>().GetComponentsInChildren<TMP_Text>(true).First(t => t.name == "Count");
            return count.gameObject.activeInHierarchy ? count.text : "";
        }

        private static string[] Rows()
        {
            // Each row's message is the TMP_Text named "Text". The array is empty while the Items
            // container is absent.
            return !Has("Inbox/Body/Content/Items") ? Array.Empty<string>() : Game.Find("Inbox/Body/Content/Items").GetComponentsInChildren<TMP_Text>().Where(t => t.name == "Text").Select(t => t.text).ToArray();
        }

        private static void ClickInvitation(string club, string button)
        {
            // The row is the parent of the first text containing the club name, and the named
            // button inside it is clicked. First throws if either is missing.
            Game.Find("Inbox/Body/Content/Items").GetComponentsInChildren<TMP_Text>().First(t => t.text.Contains(club)).transform.parent
                .GetComponentsInChildren<Button>().First(b => b.name == button).OnPointerClick(null);
        }

        private static void OpenClub(string name)
        {
            // The club row whose text equals the name exactly must hold one Button; Single throws
            // if there are none or several.
            Game.Find("List/Body/Clubs").GetComponentsInChildren<TMP_Text>().First(t => t.text == name).transform.parent
                .GetComponentsInChildren<Button>().Single().OnPointerClick(null);
        }

        /// <summary>
        /// PreserveReferencesHandling.Objects resolves $id and $ref markers in the history JSON
        /// into shared objects.
        /// </summary>
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { PreserveReferencesHandling = PreserveReferencesHandling.Objects };

        /// <summary>
        /// A fresh game for the device token, logged in as a guest and walking in the City.
        /// </summary>
        private TestGame Enter(string token)
        {
            // LogIn returns the game it was called on, so the calls chain. The ChatButton
            // appearing marks that the City UI is up.
            TestGame game = new TestGame(_server.Url, token: token).LogIn();
            game.Run("click Play");
            game.Until(() => Has("ChatButton"));
            return game;
        }

        private static bool Has(string name)
        {
            try
            {
                // Game.Find throws ArgumentException when nothing matches; any other exception
                // still fails the test.
                Game.Find(name);
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// Whether the chat offers the club room, looked at with the chat open.
        /// </summary>
        private static bool ClubTab(TestGame game)
        {
            // The chat is opened and then closed again, so the caller's screen is left as it was.
            game.Run("click ChatButton", "wait 0.1");
            bool shown = Has("Chat/Body/Club");
            game.Run("click Chat/Body/Close");
            return shown;
        }

        private static string TextOf(string name) => Has(name) ? Game.Find(name).GetComponent<TMP_Text>().text : "";

        private static List<string> Messages()
        {
            return Has("Chat/Body/Messages") ? Game.Find("Chat/Body/Messages").GetComponentsInChildren<TMP_Text>().Select(t => t.text).ToList() : new List<string>();
        }

        private static string ClubJson(string name, bool closed)
        {
            // The tag is the first three letters, so "Chatters" gives "Cha". A name shorter than
            // three letters makes Substring throw.
            return new JObject { ["FullName"] = name, ["Tag"] = name.Substring(0, 3), ["Closed"] = closed }.ToString();
        }

        /// <summary>
        /// Another user of the master server on its own connection, logged in with its own device token.
        /// </summary>
        private sealed class Other : IDisposable
        {
            private readonly HubConnection _hub;

            public Other(string url, string token)
            {
                _hub = new HubConnectionBuilder().WithUrl(url).Build();
                _hub.StartAsync().Wait();
                // The user is logged in by device token: set_token, then user_login, whose payload
                // gives the id, login token and nickname.
                Call("set_token", token);
                JToken user = Call("user_login");
                Id = (int)user["Id"];
                LoginToken = (string)user["Token"];
                Nickname = (string)user["Nickname"];
            }

            public int Id { get; }

            public string LoginToken { get; }

            public string Nickname { get; }

            /// <summary>
            /// Calls a hub method and returns the answer's payload; a refusal fails the test.
            /// </summary>
            public JToken Call(string method, params object[] args)
            {
                var answer = new TaskCompletionSource<string>();
                // The reply arrives as a hub message named like the call. The handler is
                // registered before sending so a fast reply isn't missed, and disposed afterward
                // so repeated calls don't pile up handlers. TrySetResult keeps the first reply
                // only.
                using (_hub.On<string>(method, a => answer.TrySetResult(a)))
                {
                    _hub.SendCoreAsync(method, args ?? Array.Empty<object>()).Wait();
                    // The test fails after five seconds without a reply, naming the method.
                    Assert.True(answer.Task.Wait(5000), method);
                }
                JObject response = JObject.Parse(answer.Task.Result);
                // Any non-empty Error text fails the test; otherwise the payload is returned.
                Assert.Equal("", (string)response["Error"]);
                return response["Payload"];
            }

            public void Dispose() => _hub.DisposeAsync().AsTask().Wait();
        }
    }
}
