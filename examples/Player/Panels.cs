// The City's player panels (chat, clubs, player profile, inbox), built in code.
using CharacterLogic.PlayerUI;
using CharacterLogic.PlayerUI.ChatUI;
using CharacterLogic.PlayerUI.ClubUI;
using CharacterLogic.PlayerUI.ClubUI.Profiles;
using CharacterLogic.PlayerUI.ClubUI.SubPanels;
using CharacterLogic.PlayerUI.InboxUI;
using CharacterLogic.PlayerUI.ProfileUI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// Builds the player panels as object trees. Parts built without a parent and passed to
    /// AsPrefab serve as templates that the panel components receive in their prefab fields.
    /// </summary>
    public static class Panels
    {
        /// <summary>
        /// Returns the panel whose send button and message factory are wired here. The Global and
        /// Club buttons are handed over without listeners.
        /// </summary>
        public static ChatPanel Chat(Transform parent)
        {
            // The chat loads once when the character starts and then lives on pushes, so its load shows nothing
            // and its controls sit on the body itself.
            ChatPanel panel = Panel<ChatPanel>("Chat", parent, out Transform content, null);
            // From here on, content is the panel's Body, so the Content object that Panel made
            // stays empty.
            content = content.parent;
            GameObject message = Obj("Message");
            // The message template has no parent, so it stays outside the panel. The factory
            // receives it together with the Messages object as the root for the messages it makes.
            message.Add<ChatMessage>("_text", Text("Text", message.transform));
            message.AsPrefab();
            Transform messages = Obj("Messages", content).transform;
            var factory = Obj("Factory", content).Add<MessageFactory>("_messagePrefab", message.GetComponent<ChatMessage>(), "_chatRoot", messages);
            ScrollRect scroll = Obj("Scroll", content).AddComponent<ScrollRect>();
            TMP_InputField input = Build.Input("Input", content);
            Button send = Labeled("Send", content, "Send");
            // The send button calls the panel's SendChatMessage, which reads the input field
            // assigned to the panel below.
            send.onClick.AddPersistentListener(panel.SendChatMessage);
            // Set assigns the panel's fields after the panel has been built, then returns the
            // panel itself.
            return panel.Set("_messageInput", input, "_factory", factory,
                "_globalChatButton", Labeled("Global", content, "Global"), "_clubChatButton", Labeled("Club", content, "Club"), "_scroll", scroll);
        }

        public static ClubsPanel Clubs(Transform parent)
        {
            // Holds three sub-panels under Content: the player's club, the club list and the
            // club-creation form. Each one keeps its own Body, which starts hidden.
            ClubsPanel panel = Panel<ClubsPanel>("Clubs", parent, out Transform content);

            GameObject member = Obj("Member");
            Transform m = member.transform;
            // This is the member-row template for the club view. Its Kick, vice and president
            // parts are all built here, and the profile component receives each of them.
            member.Add<PlayerSmallProfile>("_nickName", Text("Nickname", m), "_rating", Text("Rating", m),
                "_president", Text("President", m, "President"), "_vice", Text("Vice", m, "Vice"),
                "_kick", Labeled("Kick", m, "Kick"), "_setVice", Labeled("SetVice", m, "Make vice"), "_resetVice", Labeled("ResetVice", m, "Reset vice"));
            member.AsPrefab();
            Transform club = Obj("Club", content).transform;
            // The sub-panel's object stays active and only its Body starts hidden, so the
            // ClubSubPanel component itself is present from the start.
            GameObject clubBody = Obj("Body", club, false);
            Transform cb = clubBody.transform;
            club.gameObject.Add<ClubSubPanel>("_body", clubBody, "_membersAmount", Text("Members", cb), "_clubName", Text("Name", cb),
                "_rating", Text("Rating", cb), "_baseData", Text("Base", cb), "_moneyData", Text("Money", cb), "_clubDescription", Text("Description", cb),
                "_profilePrefab", member.GetComponent<PlayerSmallProfile>(), "_playerProfilesRoot", Obj("Members", cb).transform,
                "_joinButton", Labeled("Join", cb, "Join"), "_leaveButton", Labeled("Leave", cb, "Leave"));

            // This is the template for one club in the list. Its Open button is handed to
            // ClubSmallProfile without a listener.
            GameObject row = Obj("ClubRow");
            Transform r = row.transform;
            row.Add<ClubSmallProfile>("_membersAmount", Text("Members", r), "_clubName", Text("Name", r), "_clubTag", Text("Tag", r),
                "_openedClosed", Text("State", r), "_showClub", Labeled("Open", r, "Open"));
            row.AsPrefab();
            Transform list = Obj("List", content).transform;
            GameObject listBody = Obj("Body", list, false);
            // Listed clubs go under Clubs inside the hidden Body, next to the button that leads to
            // club creation.
            list.gameObject.Add<NoClubSubPanel>("_body", listBody, "_root", Obj("Clubs", listBody.transform).transform,
                "_prefab", row.GetComponent<ClubSmallProfile>(), "_createClubButton", Labeled("Create", listBody.transform, "Create club"));

            Transform create = Obj("Create", content).transform;
            GameObject createBody = Obj("Body", create, false);
            Transform c = createBody.transform;
            // The Closed and Logo dropdowns are created empty; no options are added to them here.
            create.gameObject.Add<CreateClubSubPanel>("_body", createBody, "_fullName", Build.Input("Name", c), "_tag", Build.Input("Tag", c),
                "_description", Build.Input("Description", c), "_closed", Obj("Closed", c).AddComponent<TMP_Dropdown>(),
                "_logo", Obj("Logo", c).AddComponent<TMP_Dropdown>(), "_create", Labeled("Create", c, "Create"), "_back", Labeled("Back", c, "Back"));

            // The panel receives the three sub-panel components, read back from the objects that
            // carry them.
            return panel.Set("_club", club.GetComponent<ClubSubPanel>(), "_noClub", list.GetComponent<NoClubSubPanel>(),
                "_create", create.GetComponent<CreateClubSubPanel>());
        }

        /// <summary>
        /// The race sub-panel and the action buttons sit on Body rather than on Content, so the
        /// loading and error states do not hide them.
        /// </summary>
        public static PlayerProfile Profile(Transform parent)
        {
            PlayerProfile panel = Panel<PlayerProfile>("Profile", parent, out Transform content);
            Transform race = Obj("Race", content.parent).transform;
            GameObject raceBody = Obj("Body", race, false);
            // Waiting and Rejected are both left active in the race body.
            GameObject waiting = Obj("Waiting", raceBody.transform);
            Text("Text", waiting.transform, "Waiting for an answer...");
            GameObject rejected = Obj("Rejected", raceBody.transform);
            Text("Text", rejected.transform, "The race was rejected");
            RaceSubPanel raceSub = race.gameObject.Add<RaceSubPanel>("_body", raceBody, "_waiting", waiting, "_rejected", rejected);
            // The race Close button hides only the race sub-panel, not the profile.
            Labeled("Close", raceBody.transform, "Close").onClick.AddPersistentListener(raceSub.Hide);
            // The buttons wake with the body: the profile sets them before it shows its content.
            Transform actions = Obj("Actions", content.parent).transform;
            // The action buttons are SimpleButton components, so the profile can set their label
            // text as well as their clicks.
            return panel.Set("_raceSubPanel", raceSub, "_nickName", Text("Nickname", content), "_rating", Text("Rating", content),
                "_club", Text("Club", content), "_friend", Simple("Friend", actions, "Add friend"), "_couple", Simple("Couple", actions, "Couple"),
                "_clubInvite", Simple("Invite", actions, "Invite to club"), "_race", Simple("RaceButton", actions, "Race"));
        }

        /// <summary>
        /// Builds the inbox from two item templates (club invitations and race requests), a "No
        /// messages" placeholder and a notification counter.
        /// </summary>
        public static InboxPanel Inbox(Transform parent)
        {
            InboxPanel panel = Panel<InboxPanel>("Inbox", parent, out Transform content);
            GameObject invitation = Obj("Invitation");
            Transform i = invitation.transform;
            // Accept and Reject are handed to the item component without listeners.
            invitation.Add<ClubInvitation>("_text", Text("Text", i), "_accept", Simple("Accept", i, "Accept"), "_reject", Simple("Reject", i, "Reject"));
            invitation.AsPrefab();
            GameObject request = Obj("RaceRequest");
            Transform q = request.transform;
            request.Add<RaceRequest>("_text", Text("Text", q), "_accept", Simple("Accept", q, "Accept"), "_reject", Simple("Reject", q, "Reject"));
            request.AsPrefab();
            // The placeholder sits beside Items under Content.
            GameObject empty = Obj("Empty", content);
            Text("Text", empty.transform, "No messages");
            // The icon hangs from the panel's root, not from its hidden Body, so its count can
            // show while the panel is closed.
            GameObject icon = Obj("Notifications", panel.transform);
            return panel.Set("_invitationPrefab", invitation.GetComponent<ClubInvitation>(), "_raceRequestPrefab", request.GetComponent<RaceRequest>(),
                "_empty", empty, "_root", Obj("Items", content).transform, "_amountOfNotifications", Text("Count", icon.transform), "_notificationIcon", icon);
        }

        /// <summary>
        /// A panel object with its hidden body holding the loading, content and error sub-panels and a close button.
        /// </summary>
        private static T Panel<T>(string name, Transform parent, out Transform content, string loadingText = "Loading...") where T : UIPanel
        {
            // The root stays active and Body starts hidden. Inside Body, Loading and Content start
            // hidden too, while Error stays active with only its own Body hidden.
            GameObject root = Obj(name, parent);
            GameObject body = Obj("Body", root.transform, false);
            GameObject loading = Obj("Loading", body.transform, false);
            // Chat passes null here, so its loading object gets a text made with a null label.
            Text("Text", loading.transform, loadingText);
            content = Obj("Content", body.transform, false).transform;
            GameObject error = Obj("Error", body.transform);
            GameObject errorBody = Obj("Body", error.transform, false);
            error.Add<ErrorSubPanel>("_body", errorBody, "_text", Text("Text", errorBody.transform), "_ok", Labeled("Ok", errorBody.transform, "OK"));
            // The panel component is added only after its whole tree exists, so every field can be
            // passed at once.
            T panel = root.Add<T>("_body", body, "_error", error.GetComponent<ErrorSubPanel>(), "_loading", loading, "_content", content.gameObject);
            // The X button sits in Body and calls the panel's Close.
            Labeled("Close", body.transform, "X").onClick.AddPersistentListener(panel.Close);
            return panel;
        }

        /// <summary>
        /// Returns a plain Button with a child text named Label.
        /// </summary>
        private static Button Labeled(string name, Transform parent, string label)
        {
            Button button = Button(name, parent);
            Text("Label", button.transform, label);
            return button;
        }

        /// <summary>
        /// Builds the same button as Labeled, but returns a SimpleButton component that holds the
        /// label text in its _text field.
        /// </summary>
        private static SimpleButton Simple(string name, Transform parent, string label)
        {
            Button button = Button(name, parent);
            return button.gameObject.Add<SimpleButton>("_text", Text("Label", button.transform, label));
        }
    }
}
