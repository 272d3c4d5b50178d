/*
 * Converts between Vector3 and comma-separated text. For example, "(1, 2.5, 3)" has its brackets
 * and spaces removed, is split on commas and parsed as (1, 2.5, 3). Null, empty or wrongly sized
 * input yields Vector3.zero.
 */
using System;
using UnityEngine;

namespace Extensions
{
    public static class Vector3Conversion
    {
        public static Vector3 ToVector3(this string vectorString)
        {
            if(vectorString == null)    
                return Vector3.zero;
            if(vectorString == "")    
                return Vector3.zero;
            // Remove parentheses and spaces from the input string
            vectorString = vectorString.Replace("(", "");
            vectorString = vectorString.Replace(")", "");
            vectorString = vectorString.Replace(" ", "");


            // Split the string by commas
            string[] components = vectorString.Split(',');

            if (components.Length != 3)
            {
                Debug.LogError("Input string does not contain exactly 3 components.");
                return Vector3.zero;
            }

            // Parse each component as a float
            float x = float.Parse(components[0], System.Globalization.CultureInfo.InvariantCulture);
            float y = float.Parse(components[1], System.Globalization.CultureInfo.InvariantCulture);
            float z = float.Parse(components[2], System.Globalization.CultureInfo.InvariantCulture);

            // Create a new Vector3 object
            return new Vector3(x, y, z);
        }

        /// <summary>
        /// Vector3's own instance ToString() wins over an extension method with the same signature.
        /// Call this as Vector3Conversion.ToString(v) to get the comma form.
        /// </summary>
        public static string ToString(this Vector3 vector){
            return FormattableString.Invariant($"{vector.x},{vector.y},{vector.z}");
        }
    }
}
