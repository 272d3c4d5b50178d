// Stand-in for the engine's events (UnityEngine.Events): UnityAction delegates and UnityEvents with
// runtime listeners, and persistent listeners that a prefab keeps when it is instantiated.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> _persistentCalls = new List<PersistentCall>();
        private readonly List<Delegate> _calls = new List<Delegate>();

        /// <summary>
        /// For the program that builds scenes: a method of an object, kept by name as the engine's
        /// serialized listeners are, so that a clone of a prefab calls the same method on the clone.
        /// </summary>
        protected void AddPersistent(Delegate call)
        {
            _persistentCalls.Add(new PersistentCall { Target = (Object)call.Target, Method = call.Method.Name });
        }

        protected void AddCall(Delegate call) => _calls.Add(call);

        protected void RemoveCall(Delegate call) => _calls.Remove(call);

        /// <summary>
        /// The persistent listeners, bound to their objects by name, then the runtime ones.
        /// </summary>
        protected IEnumerable<T> Listeners<T>() where T : Delegate
        {
            var listeners = new List<T>();
            foreach (PersistentCall call in _persistentCalls)
            {
                if (call.Target)
                {
                    listeners.Add((T)Delegate.CreateDelegate(typeof(T), call.Target, call.Method));
                }
            }

            listeners.AddRange(_calls.Cast<T>());
            return listeners;
        }

        [Serializable]
        private sealed class PersistentCall
        {
            public Object Target;
            public string Method;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);

        public void AddPersistentListener(UnityAction call) => AddPersistent(call);

        public void Invoke()
        {
            foreach (UnityAction call in Listeners<UnityAction>())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => AddCall(call);

        public void RemoveListener(UnityAction<T0, T1> call) => RemoveCall(call);

        public void Invoke(T0 arg0, T1 arg1)
        {
            foreach (UnityAction<T0, T1> call in Listeners<UnityAction<T0, T1>>())
            {
                call(arg0, arg1);
            }
        }
    }
}
