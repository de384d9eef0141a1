/*
 * Case-insensitive lookup from names to values of enum type T, built once per T and shared by
 * subclasses such as UnitTypeExtensions and StatsEffectExtensions. Unknown names map to
 * default(T).
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelsara.Mirage.Configs
{
    public class EnumExtensions<T>
    {
        static Dictionary<string, T> valuesByName;
        static Dictionary<string, T> ValuesByName
        {
            get
            {
                // Static fields exist once per closed generic type, so each T builds its own map
                // on first use. T must be an enum, or Enum.GetNames throws ArgumentException.
                if (EnumExtensions<T>.valuesByName == null)
                {
                    EnumExtensions<T>.valuesByName = new Dictionary<string, T>();

                    Type enumType = typeof(T);
                    string[] names = Enum.GetNames(enumType);
                    T[] values = (T[])Enum.GetValues(enumType);
                    for (int i = 0; i < names.Length; i++)
                    {
                        // Names are lower-cased so lookups ignore case. If two names differed only
                        // in case, the later one's value would be kept.
                        EnumExtensions<T>.valuesByName[names[i].ToLower()] = values[i];
                    }
                }

                return EnumExtensions<T>.valuesByName;
            }
        }

        public static T GetValue(string enumName)
        {

            T value;
            if (EnumExtensions<T>.ValuesByName.TryGetValue(enumName.ToLower(), out value))
            {
                return value;
            }
            else
            {
                // An unknown name gives default(T), the enum's zero value, which callers cannot
                // tell apart from a real member whose value is 0.
                return default(T); 
            }
        }

        public static List<T> GetValues(string[] enumNames)
        {
            return EnumExtensions<T>.GetValues(new List<string>(enumNames));
        }

        public static List<T> GetValues(List<string> enumNames)
        {
            // Null or empty input yields a new empty list. Otherwise the result keeps the input's
            // order and length, with unknown names mapped to default(T).
            if (enumNames == null || enumNames.Count == 0)
            {
                return new List<T>();
            }

            return enumNames.Select(EnumExtensions<T>.GetValue).ToList();
        }
    }
}
