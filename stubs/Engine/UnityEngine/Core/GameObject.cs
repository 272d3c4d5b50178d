// Stand-in for the engine's GameObject (UnityEngine): components, activation, layers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        private bool _activeSelf = true;
        internal bool IsAsset;
        internal bool KeptOnLoad;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            AddComponentInternal(typeof(Transform));
            Engine.AddRoot(this);
            foreach (Type type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform => (Transform)Components[0];

        public GameObject gameObject => this;

        public int layer { get; set; }

        public string tag { get; set; } = "Untagged";

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy => _activeSelf && !IsDestroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }

            _activeSelf = value;
            Engine.Activate(this);
        }

        /// <summary>
        /// For the program that builds scenes: turns this hierarchy into a prefab asset, kept out of the
        /// scene; Instantiate and Spawn make live copies of it.
        /// </summary>
        public GameObject AsPrefab()
        {
            foreach (Transform t in transform.SelfAndDescendants())
            {
                t.gameObject.IsAsset = true;
            }

            Engine.RemoveRoot(this);
            return this;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
            {
                foreach (Type required in require.Types)
                {
                    if (required != null && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }

            Component component = AddComponentInternal(type);
            Engine.Activate(this);
            return component;
        }

        private Component AddComponentInternal(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            Components.Add(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c.IsDestroyed && type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => Components.Where(c => !c.IsDestroyed).OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return transform.SelfAndDescendants()
                .Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.GetComponents<T>())
                .ToArray();
        }

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    T found = t.gameObject.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }

            return default;
        }

        internal GameObject CloneHierarchy(Dictionary<object, object> map)
        {
            var clone = new GameObject(name);
            Engine.RemoveRoot(clone);
            clone.IsAsset = true;
            clone._activeSelf = _activeSelf;
            clone.layer = layer;
            clone.tag = tag;
            map[this] = clone;
            map[transform] = clone.transform;
            clone.transform.CopyLocal(transform);
            foreach (Component c in Components.Skip(1))
            {
                map[c] = clone.AddComponentInternal(c.GetType());
            }

            foreach (Transform child in transform.Children.ToList())
            {
                GameObject childClone = child.gameObject.CloneHierarchy(map);
                childClone.transform.SetParent(clone.transform, false);
            }

            return clone;
        }
    }
}
