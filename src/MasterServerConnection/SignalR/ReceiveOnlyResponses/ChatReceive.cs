/*
 * Listens for server-pushed chat_receive messages through the ReceiveOnly base. Each JSON string
 * is parsed into a ChatMessage with the shared settings and raised through MessageReceived.
 */
using System;
using MasterServerConnection.Models;
using Newtonsoft.Json;
using UnityEngine;

namespace MasterServerConnection.SignalR.ReceiveOnlyResponses
{
    public class ChatReceive : ReceiveOnly
    {
        protected override string Method => "chat_receive";

        protected override void HandleReceive(string json)
        {
            var chatMessage = JsonConvert.DeserializeObject<ChatMessage>(json, JsonSettings);
            Debug.Log("Handing receive! " + json);
            // When nothing is subscribed, the parsed message is dropped.
            MessageReceived?.Invoke(chatMessage);
        }
        public event Action<ChatMessage> MessageReceived;
    }
}
