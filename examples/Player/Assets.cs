// The project's assets, given as plainly as possible: the master server config, the skin palette and
// the skin rig with blank placeholder parts.
using System;
using System.Collections.Generic;
using System.Linq;
using CharacterLogic.Skin;
using MasterServerConnection;
using MasterServerConnection.Models;
using UnityEngine;
using static Player.Build;

namespace Player
{
    public static class Assets
    {
        private static SkinMaterialsPalette _palette;

        public static MasterServerConnectionConfig Config(Options options)
        {
            return Asset<MasterServerConnectionConfig>("MasterServerConnectionConfig",
                "BaseURL", options.BaseURL,
                "GameServerName", options.GameServerName,
                "TokenOverride", options.TokenOverride ?? "",
                "BuildType", Enum.Parse<BuildType>(options.BuildType));
        }

        /// <summary>
        /// Blank named materials: four skin colours, five eye and hair colours.
        /// </summary>
        public static SkinMaterialsPalette Palette => _palette ??= Asset<SkinMaterialsPalette>("ColorsPalette",
            "_palettes", List(Colours(SkinPartType.SkinColor, 4), Colours(SkinPartType.EyeColor, 5), Colours(SkinPartType.HairColor, 5)),
            "_error", new Material("Error"));

        private static SkinTypeMaterialPalette Colours(SkinPartType type, int count)
        {
            return new SkinTypeMaterialPalette
            {
                TypeColor = type,
                Materials = Enumerable.Range(0, count).Select(i => new Material($"{type}{i}")).ToList()
            };
        }

        /// <summary>
        /// A male and a female rig, each with its parts as placeholder children (the first shown) and
        /// blank renderers whose material slots take the palette's colours.
        /// </summary>
        public static SkinLoader Skin(Transform parent)
        {
            GameObject root = Obj("Skin", parent);
            var loader = root.AddComponent<SkinLoader>();
            var (maleRoot, maleAnimator, maleParts, maleColours) = Rig("Male", root.transform, true);
            var (femaleRoot, femaleAnimator, femaleParts, femaleColours) = Rig("Female", root.transform, false);
            femaleRoot.SetActive(false);
            return loader.Set("_palette", Palette,
                "_maleRoot", maleRoot, "_maleAnimator", maleAnimator, "_maleParts", maleParts, "_maleSkinColors", maleColours,
                "_femaleRoot", femaleRoot, "_femaleAnimator", femaleAnimator, "_femaleParts", femaleParts, "_femaleSkinColors", femaleColours);
        }

        private static (GameObject, Animator, List<SkinPart>, List<SkinColor>) Rig(string name, Transform parent, bool male)
        {
            GameObject root = Obj(name, parent);
            var animator = root.AddComponent<Animator>();
            var counts = new Dictionary<SkinPartType, int>
            {
                [SkinPartType.Hair] = male ? 4 : 5,
                [SkinPartType.Top] = 3,
                [SkinPartType.Bot] = 3,
                [SkinPartType.Shoes] = 2,
                [SkinPartType.Glasses] = 2,
            };
            if (male)
            {
                counts[SkinPartType.Beard] = 3;
            }

            var parts = new List<SkinPart>();
            foreach (var (type, count) in counts)
            {
                GameObject holder = Obj(type.ToString(), root.transform);
                var skins = Enumerable.Range(0, count).Select(i => Obj($"{type}{i}", holder.transform, i == 0)).ToList();
                parts.Add(new SkinPart { Parent = holder.transform, Type = type, Skins = skins });
            }

            var body = Obj("Body", root.transform).AddComponent<Renderer>();
            var hair = Obj("HairColour", root.transform).AddComponent<Renderer>();
            body.SetSharedMaterials(new List<Material> { Palette.GetMaterial(SkinPartType.SkinColor, 0), Palette.GetMaterial(SkinPartType.EyeColor, 0) });
            hair.SetSharedMaterials(new List<Material> { Palette.GetMaterial(SkinPartType.HairColor, 0) });
            var colours = new List<SkinColor>
            {
                Colour(SkinPartType.SkinColor, body, 0),
                Colour(SkinPartType.EyeColor, body, 1),
                Colour(SkinPartType.HairColor, hair, 0),
            };
            return (root, animator, parts, colours);
        }

        private static SkinColor Colour(SkinPartType type, Renderer renderer, int slot)
        {
            return new SkinColor
            {
                SkinPartColor = type,
                MaterialRenderers = new List<MaterialRenderer> { new MaterialRenderer { Renderer = renderer, MaterialID = slot } }
            };
        }
    }
}
