/*
 * Generic request and answer exchange over a SignalR hub, with one shared instance per subclass. A
 * subclass names the hub method and sends its arguments in ConnectionSend. SetConnection registers
 * OnRequest for answers under the same method name. Run queues a completion source, sends, and
 * waits. OnRequest parses each answer, calls the stored error or success callback, then completes
 * the oldest queued Run, so answers are matched by order. The pending queue is cleared when the
 * hub starts reconnecting.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using UnityEngine;

namespace MasterServerConnection.SignalR
{
    public abstract class Request<T> : IConnection
    {
        /// <summary>
        /// Null until SetConnection, so a Run before that fails inside ConnectionSend, and the
        /// catch below removes its entry and rethrows.
        /// </summary>
        protected HubConnection Connection;
        
        /// <summary>
        /// Only one callback of each kind is held. OnError and OnSuccess replace it, and it stays
        /// for every later answer to this shared instance.
        /// </summary>
        private Action<string> Error;
        private Action<T> Success;
        protected abstract string Method { get; }
        // The callers of the sent requests not yet answered, in the order sent, which the answers keep.
        private readonly List<TaskCompletionSource<Response<T>>> _pending = new();

        public void SetConnection(HubConnection connection)
        {
            Connection = connection;
            Connection.On<string>(Method, OnRequest);
            // Answers to the requests sent before a lost connection never come.
            Connection.Reconnecting += _ =>
            {
                lock (_pending) _pending.Clear();
                return Task.CompletedTask;
            };
        }
        protected abstract Task ConnectionSend();

        public async Task<Response<T>> Run()
        {
            var tcs = new TaskCompletionSource<Response<T>>();
            // Queued before sending, so an answer that comes back quickly already finds its caller
            // waiting.
            lock (_pending) _pending.Add(tcs);
            try
            {
                await ConnectionSend();
            }
            catch
            {
                // Nothing was sent, so no answer will come for this caller.
                lock (_pending) _pending.Remove(tcs);
                throw;
            }
            // Finishes when OnRequest takes this entry from the front of the queue. An entry
            // cleared by the Reconnecting handler leaves this await unfinished.
            return await tcs.Task;
        }

        protected readonly JsonSerializerSettings JsonSettings = new ()
        {
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            NullValueHandling = NullValueHandling.Ignore
        };
        
        private void OnRequest(string json)
        {
            var response = JsonConvert.DeserializeObject<Response<T>>(json, JsonSettings);
            Debug.Log("BE Response:" + json);
            // Response sets Error to an empty string, and a missing or null error field leaves it
            // empty under NullValueHandling.Ignore, so such answers take the success branch.
            if (response.Error != "")
            {
                Debug.Log("Error:" + response.Error);
                Error?.Invoke(response.Error);
            }
            else
            {
                Debug.Log("Success");
                Success?.Invoke(response.Payload);
            }
            TaskCompletionSource<Response<T>> tcs;
            lock (_pending)
            {
                // Order matching: if Run A and then Run B are waiting, the first answer completes
                // A and the second completes B.
                tcs = _pending[0];
                _pending.RemoveAt(0);
            }
            // The callbacks above have already run by the time the awaiting caller resumes.
            tcs.SetResult(response);
        }

        /// <summary>
        /// Replaces any earlier callback and returns this for chaining, for example
        /// Request&lt;ClubGet&gt;().SetId(5).OnError(show).Run().
        /// </summary>
        public Request<T> OnError(Action<string> onError)
        {
            Error = onError;
            return this;
        }

        /// <summary>
        /// Replaces any earlier callback and returns this for chaining, for example
        /// Request&lt;ClubGet&gt;().SetId(5).OnSuccess(cb).Run().
        /// </summary>
        public Request<T> OnSuccess(Action<T> onSuccess)
        {
            Success = onSuccess;
            return this;
        }
    }
}
