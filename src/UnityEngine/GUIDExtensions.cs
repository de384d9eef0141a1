/*
 * Sums Guid bytes 0–4, 5–9 and 10–14 for red, green and blue, each taken modulo 255 and scaled to
 * 0–1; for example, a sum of 300 gives 45/255.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using UnityEngine;

namespace UnityEngine
{
    public static class GUIDExtensions
    {
        public static Color ToColor(this Guid guid)
        {
            var bytes = guid.ToByteArray().Select(b => (int)b);
            int r = bytes.Take(5).Sum() % 255;
            int g = bytes.Skip(5).Take(5).Sum() % 255;
            int b = bytes.Skip(10).Take(5).Sum() % 255;

            return new Color(r / 255f, g / 255f, b / 255f);
        }
    }
}
