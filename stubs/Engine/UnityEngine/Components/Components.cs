// Stand-in for the engine's plain components (UnityEngine): Camera, AudioListener, AudioSource,
// Animator, Renderer, Material, ParticleSystem and Canvas. Nothing is drawn or heard; each keeps
// the state its callers set.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public bool mute { get; set; }

        public float volume { get; set; } = 1f;
    }

    public class Animator : Behaviour
    {
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();

        /// <summary>
        /// A stable hash of a parameter name (32-bit FNV-1a over its characters).
        /// </summary>
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name)
            {
                hash = (hash ^ c) * 16777619;
            }

            return (int)hash;
        }

        public void SetBool(int id, bool value) => _bools[id] = value;

        public void SetFloat(int id, float value) => _floats[id] = value;

        public float GetFloat(int id) => _floats.TryGetValue(id, out float value) ? value : 0f;
    }

    public class Material : Object
    {
        public Material(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        private Material[] _sharedMaterials = new Material[0];

        /// <summary>
        /// A copy of the materials, one a sub-mesh; setting it replaces them.
        /// </summary>
        public Material[] sharedMaterials
        {
            get => (Material[])_sharedMaterials.Clone();
            set => _sharedMaterials = (Material[])value.Clone();
        }

        public void SetSharedMaterials(List<Material> materials) => _sharedMaterials = materials.ToArray();
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Canvas : Behaviour
    {
    }
}
