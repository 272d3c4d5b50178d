// Stand-in for the engine's Component, Behaviour and MonoBehaviour (UnityEngine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Components keep their owning object and lifecycle flags and pass component lookups to that
    /// object; behaviours add an enabled switch, and scripts keep a list of started coroutines,
    /// each stepped once as it starts.
    /// </summary>
    public class Component : Object
    {
        private GameObject _gameObject;

        internal bool Awoken;
        internal bool EnabledState;
        internal bool Started;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public override string name
        {
            get => _gameObject.name;
            set => _gameObject.name = value;
        }

        internal void Attach(GameObject owner) => _gameObject = owner;

        internal void CopyTo(Component clone, Dictionary<object, object> map)
        {
            CopyFields(this, clone, map);
            if (this is Behaviour behaviour)
            {
                ((Behaviour)clone).enabled = behaviour.enabled;
            }
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        public T GetComponentInParent<T>(bool includeInactive = false) => _gameObject.GetComponentInParent<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }

                _enabled = value;
                Engine.Activate(gameObject);
            }
        }

        public bool isActiveAndEnabled => _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> Coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            Coroutines.Clear();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            // Names the asset after its type, unlike Unity, where a newly created instance has an
            // empty name.
            asset.name = type.Name;
            return asset;
        }

        internal ScriptableObject CloneAsset()
        {
            var clone = (ScriptableObject)Activator.CreateInstance(GetType(), true);
            foreach (var f in SerializedFields(GetType(), typeof(ScriptableObject)))
            {
                f.SetValue(clone, Remap(f.GetValue(this), new Dictionary<object, object>()));
            }

            clone.name = name + "(Clone)";
            return clone;
        }
    }
}
