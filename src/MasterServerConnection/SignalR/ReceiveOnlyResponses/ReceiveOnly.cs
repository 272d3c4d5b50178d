/*
 * Base for messages the server pushes without a request. SetConnection registers a handler under
 * the subclass's Method name, and each incoming JSON string is logged and passed to the subclass's
 * HandleReceive.
 */
using MasterServerConnection.Models;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using UnityEngine;

namespace MasterServerConnection.SignalR.ReceiveOnlyResponses
{
    public abstract class ReceiveOnly : IConnection
    {

        protected abstract string Method { get; }
        /// <summary>
        /// PreserveReferencesHandling.Objects rebuilds objects repeated through $id and $ref as
        /// shared instances. NullValueHandling.Ignore skips null members.
        /// </summary>
        protected readonly JsonSerializerSettings JsonSettings = new ()
        {
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            NullValueHandling = NullValueHandling.Ignore
        };
        public void SetConnection(HubConnection connection)
        {
            connection.On<string>(Method, OnRequest);
        }
        protected abstract void HandleReceive(string json);

        private void OnRequest(string json)
        {
            Debug.Log("BE Receive:" + json);
            HandleReceive(json);
        }
    }
}
