// Stand-in for the engine's Object (UnityEngine): names, destroyed-is-null comparison, Instantiate, Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name;
        internal bool IsDestroyed;

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        private static bool IsNull(Object o) => o is null || o.IsDestroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull)
            {
                return aNull && bNull;
            }

            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && IsNull(this);

        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        public override string ToString() => $"{name} ({GetType().Name})";

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null, false);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => Instantiate(original, parent, false);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Instantiate(original, position, rotation, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = Clone(original, parent, false, c => c.transform.SetPositionAndRotation(position, rotation));
            return clone;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return Clone(original, parent, worldPositionStays, null);
        }

        private static T Clone<T>(T original, Transform parent, bool worldPositionStays, Action<GameObject> place) where T : Object
        {
            if (original is ScriptableObject so)
            {
                return (T)(Object)so.CloneAsset();
            }

            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                throw new ArgumentException("The object to instantiate is null.");
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject clone = source.CloneHierarchy(map);
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component c && c is not Transform)
                {
                    c.CopyTo((Component)pair.Value, map);
                }
            }

            foreach (Transform t in clone.transform.SelfAndDescendants())
            {
                t.gameObject.IsAsset = false;
            }

            Engine.AddRoot(clone);
            if (parent != null)
            {
                clone.transform.SetParent(parent, worldPositionStays);
            }

            place?.Invoke(clone);
            Engine.Activate(clone);
            return original is GameObject ? (T)(Object)clone : (T)map[original];
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type, Type stopAt, bool all = false)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (all || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        yield return f;
                    }
                }
            }
        }

        /// <summary>
        /// Scripts copy their serialized fields; the engine's own components copy all their settings.
        /// </summary>
        internal static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            bool script = from is MonoBehaviour;
            foreach (FieldInfo f in SerializedFields(from.GetType(), script ? typeof(MonoBehaviour) : typeof(Component), !script))
            {
                f.SetValue(to, Remap(f.GetValue(from), map));
            }
        }

        /// <summary>
        /// References into the cloned hierarchy point at the clone; lists and serializable classes are copied.
        /// </summary>
        internal static object Remap(object value, Dictionary<object, object> map)
        {
            if (value == null)
            {
                return null;
            }

            if (value is Object)
            {
                return map.TryGetValue(value, out object mapped) ? mapped : value;
            }

            Type type = value.GetType();
            if (type.IsArray)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(Remap(array.GetValue(i), map), i);
                }

                return copy;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    list.Add(Remap(item, map));
                }

                return list;
            }

            if (type.IsClass && type.IsSerializable && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type))
            {
                object copy = Activator.CreateInstance(type, true);
                foreach (FieldInfo f in SerializedFields(type, null))
                {
                    f.SetValue(copy, Remap(f.GetValue(value), map));
                }

                return copy;
            }

            return value;
        }

        public static void Destroy(Object obj)
        {
            if (obj is null)
            {
                return;
            }

            Engine.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                go.transform.root.gameObject.KeptOnLoad = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.SceneObjects()
                .Where(go => go.activeInHierarchy)
                .SelectMany(go => go.Components)
                .Where(c => !c.IsDestroyed && (c is not Behaviour b || b.enabled))
                .OfType<T>()
                .ToArray();
        }
    }
}
