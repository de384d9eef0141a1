using System.Text.RegularExpressions;
using UnityEngine;

namespace Pelsara.Mirage.Utilities
{
    /// <summary>
    /// Tints parts of a text with rich-text colour tags.
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// Tints every run of digits.
        /// </summary>
        public static string ColorDigits(this string text, Color color)
        {
            return Regex.Replace(text, @"\d+", match => Tint(match.Value, color));
        }

        /// <summary>
        /// Tints the text between each pair of marker characters and drops the markers.
        /// </summary>
        public static string ColorBetweeenCharacters(this string text, Color color, char marker)
        {
            string quoted = Regex.Escape(marker.ToString());
            return Regex.Replace(text, quoted + "(.*?)" + quoted, match => Tint(match.Groups[1].Value, color));
        }

        private static string Tint(string text, Color color)
        {
            return string.Format("<color=#{0:X2}{1:X2}{2:X2}>{3}</color>", ToByte(color.r), ToByte(color.g), ToByte(color.b), text);
        }

        private static int ToByte(float channel)
        {
            return Mathf.Clamp(Mathf.RoundToInt(channel * 255f), 0, 255);
        }
    }
}
