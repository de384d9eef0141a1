/*
 * Seeds System.Random with the text's hash code, so equal hashes give the same opaque colour.
 */
using UnityEngine;
using System;

namespace UnityEngine
{
    public struct ColorUtilities {
        public static Color From(string text) {
            System.Random random = new System.Random(text.GetHashCode());
            return new Color((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble());
        }
    }
}
