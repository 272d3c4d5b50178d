/*
 * MonoBehaviour that owns the hub connection and one shared object for each request and
 * push-message type. Start runs a connect loop. It builds the connection from the config's BaseURL
 * with automatic reconnect, starts it, sends the device token through set_token, then wires every
 * request and receive object to the connection. Failures hide the loading screen, show an error
 * box, wait one second and try again. Request and Receive return the first listed object of the
 * asked type.
 */
using System;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using MasterServerConnection.SignalR.ChatRequests;
using MasterServerConnection.SignalR.ClubRequests;
using MasterServerConnection.SignalR.ReceiveOnlyResponses;
using MasterServerConnection.SignalR.UserRequests;
using Microsoft.AspNetCore.SignalR.Client;
using UnityEngine;

namespace MasterServerConnection.SignalR
{
    public class SignalRConnection : MonoBehaviour
    {
        /// <summary>
        /// One instance per type, so its data, callbacks and pending queue are shared by every
        /// caller of that type.
        /// </summary>
        private readonly List<IConnection> _requests = new List<IConnection>()
        {
            //USER
            new UserLogin(),
            new UserGet(),
            new UserGetById(),
            new UserSetNickname(),
            new UserSetSkinData(),
            new UserSetLastPosition(),
            //CHAT
            new ChatLoad(),
            new ChatSend(),
            //CLUB
            new ClubCreate(),
            new ClubGet(),
            new ClubGetList(),
            new ClubInvite(),
            new ClubJoin(),
            new ClubKick(),
            new ClubLeave(),
            new ClubRejectInvite(),
            new ClubResetVice(),
            new ClubSetVice(),
        };
        
        private readonly List<ReceiveOnly> _receives = new List<ReceiveOnly>()
        {
            new ChatReceive()
        };

        private HubConnection _connection;
        
        private void Start()
        {
            // Forget runs the loop without awaiting, so Start returns at once.
            ConnectToHubAsync().Forget();
        }
        
        private async UniTaskVoid ConnectToHubAsync()
        {
            Menu.Loading.Show();
            _connection = new HubConnectionBuilder()
                .WithUrl(MasterAPI.API.Config.BaseURL)
                .WithAutomaticReconnect()
                .Build();
            
            // Repeats until the hub reports Connected.
            while (_connection.State != HubConnectionState.Connected)
            {
                try
                {
                    // A start already in progress is not started again. The loop waits one second
                    // and checks the state once more.
                    if (_connection.State == HubConnectionState.Connecting)
                    {
                        await UniTask.Delay(TimeSpan.FromSeconds(1));
                        continue;
                    }
                    await _connection.StartAsync();
                    // Logs whatever the server pushes back under set_token.
                    _connection.On<string>("set_token", Debug.Log);
                    // InvokeAsync waits for the hub method to finish, so the token is set before
                    // the requests are wired.
                    await _connection.InvokeAsync("set_token", MasterAPI.DeviceUniqueIdentifier);
                    // Before this wiring, every request's Connection is null and any Run fails.
                    foreach (var e in _requests)
                    {
                        e.SetConnection(_connection);
                    }

                    foreach (var e in _receives)
                    {
                        e.SetConnection(_connection);
                    }
                    
                    Debug.Log("SignalR Connected Token set");
                    Menu.Loading.Hide();
                }
                catch (Exception e)
                {
                    // After the error box and a one-second wait, the loop tries to connect again.
                    Menu.Loading.Hide();
                    Menu.ErrorBox.Show("Unable to establish master server connection :c");
                    Debug.LogException(e);
                    await UniTask.Delay(TimeSpan.FromSeconds(1));
                }
            }
        }
        
        /// <summary>
        /// Matches with is, so the first listed object assignable to T wins. For example,
        /// Request&lt;Request&lt;User&gt;&gt;() returns UserLogin, ahead of UserGet and
        /// UserGetById. An unlisted type throws.
        /// </summary>
        public T Request<T>() where T : IConnection
        {
            foreach (var r in _requests)
            {
                if (r is T request)
                {
                    return request;
                }
            }

            throw new Exception("Request type not found");
        }
        
        /// <summary>
        /// Returns the first listed receiver assignable to T, and throws when none matches.
        /// </summary>
        public T Receive<T>() where T : ReceiveOnly
        {
            foreach (var r in _receives)
            {
                if (r is T request)
                {
                    return request;
                }
            }

            throw new Exception("Receive type not found");
        }
    }
}
