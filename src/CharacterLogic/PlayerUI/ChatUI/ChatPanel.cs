/*
 * Runs the local character's chat window. On start it loads the global room history and, when the
 * user has a club, the club room history. It merges the two by timestamp and passes them to the
 * MessageFactory. Pushed ChatReceive messages go to the same factory, which drops repeats, so a
 * message seen both in history and live is shown once. Sending goes to the room that _current
 * selects, and Update keeps that choice valid as club membership changes.
 */
namespace CharacterLogic.PlayerUI.ChatUI
{
    using MasterServerConnection;
    using MasterServerConnection.Models;
    using MasterServerConnection.SignalR.ChatRequests;
    using MasterServerConnection.SignalR.ReceiveOnlyResponses;
    using System.Collections.Generic;
    using System.Linq;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public class ChatPanel : UIPanel
    {
        public const int GLOBAL_CHAT_ID = 17;

        [SerializeField] private TMP_InputField _messageInput;
        [SerializeField] private MessageFactory _factory;

        [SerializeField] private Button _globalChatButton;
        [SerializeField] private Button _clubChatButton;

        [SerializeField] private ScrollRect _scroll;

        /// <summary>
        /// This is the room SendChatMessage targets; the two button handlers switch it and recolour
        /// the input text to match.
        /// </summary>
        private ChatType _current = ChatType.Global;

        protected override void OnInitialized()
        {
            // A proxy character gets no subscription, no button listeners and no history load, so
            // its panel stays inert.
            if (CharacterRoot.IsProxy)
                return;

            MasterAPI.Receive<ChatReceive>().MessageReceived += ChatMessageReceived;
            _globalChatButton.onClick.AddListener(OnGlobalChatButtonClick);
            _clubChatButton.onClick.AddListener(OnClubChatButtonClick);

            InitialLoad();
        }

        private void OnDestroy()
        {
            // A panel gone with its session takes no more pushed messages.
            MasterAPI.Receive<ChatReceive>().MessageReceived -= ChatMessageReceived;
        }

        private void Update()
        {
            // This runs every frame, so the club button follows the stored ClubId at once, for
            // example after leaving a club. A clubless user who still had Club selected is moved
            // back to Global.
            _clubChatButton.gameObject.SetActive(LocalSaveSystem.LocalData.User.ClubId != 0);

            if(LocalSaveSystem.LocalData.User.ClubId == 0 && _current != ChatType.Global)
            {
                OnGlobalChatButtonClick();
            }
        }

        private void ChatMessageReceived(MasterServerConnection.Models.ChatMessage message)
        {
            Debug.Log("ChatMessageReceived! " + message.Message);

            // The room checks are independent: a message is added once for each matching room. One
            // from any other room is not shown, but it still scrolls the view.
            if (message.ChatRoom.Id == GLOBAL_CHAT_ID)
                _factory.CreateMessage(new MessageCreation() { ChatType = ChatType.Global, Sender = message.User.Nickname, Text = message.Message, Time = message.Timestamp });

            if(LocalSaveSystem.LocalData.User.Club != null && message.ChatRoom.Id == LocalSaveSystem.LocalData.User.Club.ChatRoom.Id)
                _factory.CreateMessage(new MessageCreation() { ChatType = ChatType.Club, Sender = message.User.Nickname, Text = message.Message, Time = message.Timestamp });

            
            // A normalizedPosition of zero is the bottom-left end of the scroll area, so the view
            // jumps to where new lines are appended.
            _scroll.normalizedPosition = Vector2.zero;
        }

        private async void InitialLoad()
        {
            List<MessageCreation> messages = new List<MessageCreation>();
            var responseGlobal = await MasterAPI.Request<ChatLoad>().SetChatId(GLOBAL_CHAT_ID).Run();
            messages.AddRange(responseGlobal.Payload.ToMessageCreation(ChatType.Global));

            if (LocalSaveSystem.LocalData.User.ClubId != 0)
            {
                var responseClub = await MasterAPI.Request<ChatLoad>().SetChatId(LocalSaveSystem.LocalData.User.Club.ChatRoom.Id).Run();
                messages.AddRange(responseClub.Payload.ToMessageCreation(ChatType.Club));
            }

            // Sorting the merged list interleaves both rooms in time order; a global line at 10:02
            // and a club line at 10:01 are queued club first.
            foreach (var message in messages.OrderBy(m => m.Time))
            {
                _factory.CreateMessage(message);
            }

            _scroll.normalizedPosition = Vector2.zero;
        }

        public void SendChatMessage()
        {
            // The input is cleared at once while the send runs unawaited. Nothing is added to the
            // view here, so a sent line appears only through ChatMessageReceived or InitialLoad.
            string message = _messageInput.text;

            if(_current == ChatType.Global)
            {
                SendGlobalMessage(message);
            }
            else
            {
                SendClubMessage(message);
            }

            _messageInput.text = "";
        }

        private async void SendClubMessage(string msg)
        {
            // With no club there is no room id, so the message is dropped.
            if (LocalSaveSystem.LocalData.User.ClubId == 0) return;

            await MasterAPI.Request<ChatSend>().SetData(msg, LocalSaveSystem.LocalData.User.Club.ChatRoom.Id).Run();
        }

        private async void SendGlobalMessage(string msg)
        {
            await MasterAPI.Request<ChatSend>().SetData(msg, GLOBAL_CHAT_ID).Run();
        }

        private void OnGlobalChatButtonClick()
        {
            _current = ChatType.Global;
            _messageInput.textComponent.color = Color.black;
        }

        private void OnClubChatButtonClick()
        {
            _current = ChatType.Club;
            _messageInput.textComponent.color = Color.blue;
        }

        protected override void Load()
        {
           
        }
    }
}
