/*
 * Player appearance as ten ints that are serialized, sent over Fusion and stored as JSON text.
 * Explicit layout puts the fields at offsets 0 to 36, filling 40 bytes, alongside the count of 10
 * given to NetworkStructWeaved. GetByType and SetByType read and write one field chosen by
 * SkinPartType. Equality compares the JsonUtility output of both values, and the hash combines the
 * same ten fields.
 */
using System;
using System.Runtime.InteropServices;
using Fusion;
using UnityEngine;
using Random = UnityEngine.Random;

namespace MasterServerConnection.Models
{
    [StructLayout(LayoutKind.Explicit)]
    [Serializable]
    [NetworkStructWeaved(10)]
    public unsafe struct SkinData : IDataModel, INetworkStruct
    {
        /// <summary>
        /// Each int takes 4 bytes. A new field would go at offset 40 and make the struct larger
        /// than the ten fields it has now.
        /// </summary>
        [FieldOffset(0)] public int Sex;
        [FieldOffset(0 + 4)] public int Hair;
        [FieldOffset(0 + 8)] public int Top;
        [FieldOffset(0 + 12)] public int Bot;
        [FieldOffset(0 + 16)] public int Shoes;
        [FieldOffset(0 + 20)] public int Beard;
        [FieldOffset(0 + 24)] public int Glasses;
        [FieldOffset(0 + 28)] public int EyeColor;
        [FieldOffset(0 + 32)] public int SkinColor;
        [FieldOffset(0 + 36)] public int HairColor;
        
        /// <summary>
        /// A part type outside the ten listed returns 0, which is also the value of an unset field.
        /// </summary>
        public int GetByType(SkinPartType type)
        {
            return type switch
            {
                SkinPartType.Sex => Sex,
                SkinPartType.Hair => Hair,
                SkinPartType.Top => Top,
                SkinPartType.Bot => Bot,
                SkinPartType.Shoes => Shoes,
                SkinPartType.EyeColor => EyeColor,
                SkinPartType.SkinColor => SkinColor,
                SkinPartType.Beard => Beard,
                SkinPartType.Glasses => Glasses,
                SkinPartType.HairColor => HairColor,
                _ => 0
            };
        }
        /// <summary>
        /// Writes into this value and returns a copy of it, so a call on a copy keeps its change
        /// only in the return value, for example skin = skin.SetByType(SkinPartType.Hair, 3). An
        /// unlisted type logs an error and returns the value unchanged.
        /// </summary>
        public SkinData SetByType(SkinPartType type, int value)
        {
            switch (type)
            {
                case SkinPartType.Sex:
                    Sex = value;
                    return this;
                case SkinPartType.Hair:
                    Hair = value;
                    return this;
                case SkinPartType.Top:
                    Top = value;
                    return this;
                case SkinPartType.Bot:
                    Bot = value;
                    return this;
                case SkinPartType.Shoes:
                    Shoes = value;
                    return this;
                case SkinPartType.EyeColor:
                    EyeColor = value;
                    return this;
                case SkinPartType.SkinColor:
                    SkinColor = value;
                    return this;
                case SkinPartType.Beard:
                    Beard = value;
                    return this;
                case SkinPartType.Glasses:
                    Glasses = value;
                    return this;
                case SkinPartType.HairColor:
                    HairColor = value;
                    return this;
                default:
                    Debug.LogError("wtf...");
                    return this;
            }
        }
        
        
        public string AsString()
        {
            // JsonUtility writes every public field by name. UserSetSkinData sends this form, and
            // User.GetSkinData parses it back.
            return UnityEngine.JsonUtility.ToJson(this);
        }

        /// <summary>
        /// The JSON text lists the ten fields in a fixed order, so two values are equal exactly
        /// when all ten fields match.
        /// </summary>
        public static bool operator ==(SkinData left, SkinData right)
        {
            return left.AsString() == right.AsString();
        }
        public static bool operator !=(SkinData left, SkinData right)
        {
            return left.AsString() != right.AsString();
        }

        public bool Equals(SkinData other)
        {
            return this == other;
        }
        public override bool Equals(object obj)
        {
            if (obj is SkinData data)
                return this.Equals(data);
            return false;
        }
        /// <summary>
        /// Hashes the same ten fields that decide equality, so equal values give equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            var hash = new HashCode();

            hash.Add(Sex);
            hash.Add(Hair);
            hash.Add(Top);
            hash.Add(Bot);
            hash.Add(Shoes);
            hash.Add(Beard);
            hash.Add(Glasses);
            hash.Add(EyeColor);
            hash.Add(SkinColor);
            hash.Add(HairColor);
            
            return hash.ToHashCode();
        }
    }
}
