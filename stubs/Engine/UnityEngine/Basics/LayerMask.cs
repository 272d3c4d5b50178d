// Stand-in for the engine's LayerMask (UnityEngine): layer names and masks of layers.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Layer n is bit n. Layers 0, 1, 2, 4 and 5 have the engine's built-in names; the example names
    /// the project's own through SetLayerName.
    /// </summary>
    public struct LayerMask : IEquatable<LayerMask>
    {
        public const int LayerCount = 32;

        private static readonly string[] Names = BuiltInNames();

        private int _mask;

        public static implicit operator int(LayerMask mask) => mask._mask;

        public static implicit operator LayerMask(int mask) => new LayerMask { _mask = mask };

        /// <summary>
        /// The mask of the named layers; names that no layer has add nothing.
        /// </summary>
        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
            {
                throw new ArgumentNullException(nameof(layerNames));
            }

            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }

            return mask;
        }

        /// <summary>
        /// The layer with the name, or -1 when there is none.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }

            lock (Names)
            {
                return Array.IndexOf(Names, layerName);
            }
        }

        /// <summary>
        /// Names one of the project's layers (3 or 6 to 31), or clears its name with null or "".
        /// </summary>
        public static void SetLayerName(int layer, string name)
        {
            if (layer < 0 || layer >= LayerCount)
            {
                throw new ArgumentOutOfRangeException(nameof(layer), "A layer is 0 to 31.");
            }

            if (IsBuiltIn(layer))
            {
                throw new InvalidOperationException("Layer " + layer + " is the built-in layer " + Names[layer] + ".");
            }

            lock (Names)
            {
                Names[layer] = string.IsNullOrEmpty(name) ? null : name;
            }
        }

        private static bool IsBuiltIn(int layer)
        {
            return layer == 0 || layer == 1 || layer == 2 || layer == 4 || layer == 5;
        }

        private static string[] BuiltInNames()
        {
            string[] names = new string[LayerCount];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        public bool Equals(LayerMask other) => _mask == other._mask;

        public override bool Equals(object obj) => obj is LayerMask other && Equals(other);

        public override int GetHashCode() => _mask;

        public override string ToString() => _mask.ToString(System.Globalization.CultureInfo.InvariantCulture);
    }
}
