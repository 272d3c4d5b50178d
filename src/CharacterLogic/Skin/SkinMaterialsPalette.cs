/*
 * Maps skin part types to material lists. GetMaterial and GetMaterialCount use the first palette
 * whose type matches. An unknown type yields the _error material or a count of 0, and the per-type
 * lookup clamps the index.
 */
using MasterServerConnection.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CharacterLogic.Skin
{

    [CreateAssetMenu(fileName = "ColorsPalette", menuName = "SO/ColorsPalette", order = 0)]
    public class SkinMaterialsPalette : ScriptableObject
    {
        [SerializeField] private List<SkinTypeMaterialPalette> _palettes;

        /// <summary>
        /// Returned by GetMaterial when no palette matches the requested type.
        /// </summary>
        [SerializeField] private Material _error;

        public Material GetMaterial(SkinPartType typeColor, int id)
        {
            foreach (var palette in _palettes)
            {
                if (palette.TypeColor == typeColor)
                {
                    return palette.GetMaterial(id);
                }
            }
            return _error;
        }

        public int GetMaterialCount(SkinPartType typeColor)
        {
            foreach (var palette in _palettes)
            {
                if (palette.TypeColor == typeColor)
                {
                    return palette.Materials.Count;
                }
            }
            return 0;
        }
    }
    [Serializable]
    public class SkinTypeMaterialPalette
    {
        public SkinPartType TypeColor;

        public List<Material> Materials;

        /// <summary>
        /// The index is clamped into range: with 4 materials, id -1 gives material 0 and id 9 gives
        /// material 3.
        /// </summary>
        public Material GetMaterial(int id) => 
            Materials[Mathf.Clamp(id, 0, Materials.Count - 1)];
    }

    [Serializable]
    public class SkinPart
    {
        /// <summary>
        /// In OnValidate this Transform's children become Skins, in child order.
        /// </summary>
        public Transform Parent;
        public SkinPartType Type;
        /// <summary>
        /// Index into Skins of the option currently active, kept up to date by SkinLoader.
        /// </summary>
        public int CurrentId;
        public List<GameObject> Skins;
    }
}
