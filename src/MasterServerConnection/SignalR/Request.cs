using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using UnityEngine;

namespace MasterServerConnection.SignalR
{
    public abstract class Request<T> : IConnection
    {
        protected HubConnection Connection;
        
        private Action<string> Error;
        private Action<T> Success;
        protected abstract string Method { get; }
        private TaskCompletionSource<Response<T>> _tcs;

        public void SetConnection(HubConnection connection)
        {
            Connection = connection;
            Connection.On<string>(Method, OnRequest);
        }
        protected abstract Task ConnectionSend();

        public async Task<Response<T>> Run()
        {
            _tcs = new TaskCompletionSource<Response<T>>();
            await ConnectionSend();
            return await _tcs.Task;
        }

        protected readonly JsonSerializerSettings JsonSettings = new ()
        {
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            NullValueHandling = NullValueHandling.Ignore
        };
        
        private void OnRequest(string json)
        {
            var asset = JsonConvert.DeserializeObject<Response<T>>(json, JsonSettings);
            Debug.Log("BE Response:" + json);
            if (asset.Error != "")
            {
                Debug.Log("Error:" + asset.Error);
                Error?.Invoke(asset.Error);
            }
            else
            {
                Debug.Log("Success");
                Success?.Invoke(asset.Payload);
            }
            _tcs.SetResult(asset);
        }

        public Request<T> OnError(Action<string> onError)
        {
            Error = onError;
            return this;
        }

        public Request<T> OnSuccess(Action<T> onSuccess)
        {
            Success = onSuccess;
            return this;
        }
    }
}
