/*
 * Turns MessageCreation records into on-screen chat lines. CreateMessage rejects repeats by a
 * content hash and queues the rest. Update instantiates at most one queued line per frame while
 * the object is active in the hierarchy. Each line shows local time, sender and text, tinted by
 * room.
 */
namespace CharacterLogic.PlayerUI.ChatUI
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public class MessageFactory : MonoBehaviour
    {
        [SerializeField] private ChatMessage _messagePrefab;
        [SerializeField] private Transform _chatRoot;
        [SerializeField] private List<MessageCreation> _creationQueue = new List<MessageCreation>();
        [SerializeField] private List<ChatMessage> _messages = new List<ChatMessage>();

        /// <summary>
        /// Holds the hashes of every accepted message and is never cleared, so a message with the
        /// same time, sender, text and room is rejected for the life of this component.
        /// </summary>
        private HashSet<int> _hashes = new HashSet<int>();

        public void CreateMessage(MessageCreation message)
        {
            int hash = message.GetHash();

            if (_hashes.Contains(hash))
            {
                Debug.LogError("Message already displayed!");
                return;
            }
            
            _hashes.Add(hash);
            _creationQueue.Add(message);
        }

        private void Update()
        {
            // While hidden, the queue only grows; once shown again, it drains one line per frame.
            if (!gameObject.activeInHierarchy) return;

            if(_creationQueue.Count > 0)
            {
                MessageCreation creation = _creationQueue[0];
                ChatMessage msg = Instantiate(_messagePrefab, _chatRoot).SetText($"{creation.Time.ToLocalTime().ToShortTimeString()} {creation.Sender}: {creation.Text}").SetColor(GetColor(creation.ChatType));
                _messages.Add(msg);
                _creationQueue.RemoveAt(0);
            }
        }

        private Color GetColor(ChatType chat)
        {
            switch (chat)
            {
                case ChatType.Global:
                    return Color.white;
                case ChatType.Club:
                    return Color.blue;
                default:
                    return Color.white;
            }
        }
    }

    [Serializable]
    public class MessageCreation
    {
        public DateTime Time;
        public string Sender;
        public string Text;
        public ChatType ChatType;

        public int GetHash()
        {
            return (Time.ToString("o") + Sender + Text + ChatType.ToString()).GetHashCode();
        }
    }
}
