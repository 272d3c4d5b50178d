/*
 * Applies a character's SkinData. It picks the female model when Sex is 1 and the male model
 * otherwise. For each part, it shows the child object at the index the data gives; for each color
 * slot, it replaces one material on the listed renderers with the palette's material. GetMax
 * reports how many options a part type has for either sex. OnValidate rebuilds the part skin lists
 * from their children and reapplies the debug data in the editor.
 */
using MasterServerConnection.Models;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace CharacterLogic.Skin
{
    public class SkinLoader : MonoBehaviour
    {
        [Header("ColorPalette")]
        [SerializeField] private SkinMaterialsPalette _palette;
        [Header("Male")]
        [SerializeField] private GameObject _maleRoot;
        [SerializeField] private Animator _maleAnimator;
        [SerializeField] private List<SkinPart> _maleParts;

        [SerializeField] private List<SkinColor> _maleSkinColors;

        [Header("Female")]
        [SerializeField] private GameObject _femaleRoot;
        [SerializeField] private Animator _femaleAnimator;
        [SerializeField] private List<SkinPart> _femaleParts;
        [SerializeField] private List<SkinColor> _femaleSkinColors;

        [Header("Debug")]
        [SerializeField] private SkinData _debugSkinData;

        /// <summary>
        /// Filled in Awake with both animators, male first.
        /// </summary>
        public List<Animator> Animators;
        public SkinData CurrentData { get; private set; }
        private void Awake()
        {
            Animators = new List<Animator>()
            {
                _maleAnimator,
                _femaleAnimator
            };
        }

        public void SetSkinData(SkinData data)
        {
            CurrentData = data;
            // Any Sex value other than 1, including 0, selects the male model.
            if (data.Sex == 1)
            {
                _femaleRoot.SetActive(true);
                _maleRoot.SetActive(false);
                SetSkinData(data, _femaleParts, _femaleSkinColors);
            }
            else
            {
                _femaleRoot.SetActive(false);
                _maleRoot.SetActive(true);
                SetSkinData(data, _maleParts, _maleSkinColors);
            }

        }
        private void SetSkinData(SkinData data, List<SkinPart> parts, List<SkinColor> skinColors)
        {
            foreach (var part in parts)
            {
                var partNumber = data.GetByType(part.Type);
                // With 3 skins, ids 0..2 are valid and 3 or -1 fall back to skin 0.
                var notEmptySkin = partNumber < part.Skins.Count && partNumber >= 0;
                if (notEmptySkin)
                {
                    // An unchanged index is skipped. Only the previous and new objects are
                    // toggled, so the rule is that only the CurrentId skin is active.
                    if(partNumber != part.CurrentId)
                    {
                        part.Skins[part.CurrentId].SetActive(false);
                        part.Skins[partNumber].SetActive(true);
                        part.CurrentId = partNumber;
                    }
                }
                else
                {
                    // For example, CurrentId 2 and an out-of-range number with 3 skins hide skin
                    // 2, show skin 0 and set CurrentId to 0.
                    part.Skins[part.CurrentId].SetActive(false);
                    part.Skins[0].SetActive(true);
                    part.CurrentId = 0;
                }
            }

            foreach (var skinColor in skinColors)
            {
                foreach (var rend in skinColor.MaterialRenderers)
                {
                    // sharedMaterials returns an array, so it is copied into a list, one slot is
                    // replaced, and the whole set is written back without creating per-renderer
                    // material instances.
                    var mats = rend.Renderer.sharedMaterials.ToList();
                    // The value stored under the color slot's part type is used as the palette
                    // index; the palette clamps it into range.
                    mats[rend.MaterialID] = _palette.GetMaterial(skinColor.SkinPartColor, data.GetByType(skinColor.SkinPartColor));
                    rend.Renderer.SetSharedMaterials(mats);
                }
            }
        }

        /// <summary>
        /// Returns the part's skin count when the type matches a part, otherwise the palette
        /// material count for a matching color slot, otherwise 0. Parts are checked first, so a
        /// type used by both returns the skin count.
        /// </summary>
        public int GetMax(
            bool isMale,
            SkinPartType skinPartType)
        {
            var parts = isMale ? _maleParts : _femaleParts;
            var skinColors = isMale ? _maleSkinColors : _femaleSkinColors;
            foreach (var part in parts)
            {
                if (part.Type == skinPartType)
                {
                    return part.Skins.Count;
                }
            }
            foreach (var skinColor in skinColors)
            {
                if (skinColor.SkinPartColor == skinPartType)
                {
                    return _palette.GetMaterialCount(skinColor.SkinPartColor);
                }
            }
            return 0;
        }

        /// <summary>
        /// Rebuilds Skins from each Parent's children in hierarchy order, so index i is the i-th
        /// child; parts without a Parent keep their list. It then applies the debug data to the
        /// scene objects.
        /// </summary>
        private void OnValidate()
        {
            foreach (var part in _femaleParts)
            {
                if (part.Parent != null)
                {
                    List<GameObject> skins = new List<GameObject>();
                    for (int i = 0; i < part.Parent.childCount; i++)
                    {
                        skins.Add(part.Parent.GetChild(i).gameObject);
                    }
                    part.Skins = skins;
                }
            }
            foreach (var part in _maleParts)
            {
                if (part.Parent != null)
                {
                    List<GameObject> skins = new List<GameObject>();
                    for (int i = 0; i < part.Parent.childCount; i++)
                    {
                        skins.Add(part.Parent.GetChild(i).gameObject);
                    }
                    part.Skins = skins;
                }
            }
            SetSkinData(_debugSkinData);
        }


    }


}
