using System.Collections.Generic;
using Obbetro;

namespace Obbetro
{
    /// <summary>
    /// Helpers that add C# collections as fields of a JSONObject.
    /// </summary>
    public static class JSONObjectExtensions 
    {
        /// <summary>
        /// Add a dictionary of <string, int> to a JSONObject
        /// </summary>
        /// <returns>JSONObject having added the dictionary as field</returns>
        /// <param name="obj">The JSONObject</param>
        /// <param name="name">The name of the field of the dictionary</param>
        /// <param name="data">The dictionary</param>
        public static JSONObject AddDictionary(this JSONObject obj, string name, Dictionary<string, int> data)
        {
            var dictJSON = new Dictionary<string, JSONObject>();
            foreach (var item in data) {
                // Each int becomes a number node under its key, and a repeated key overwrites the
                // earlier one.
                dictJSON[item.Key.ToString()] = new JSONObject (item.Value);
            }

            var json = new JSONObject (dictJSON);
            obj.AddField (name, json);

            return obj;
        }

        /// <summary>
        /// Add a list of string to a JSONObject
        /// </summary>
        /// <returns>JSONObject having added the List as field of the object.</returns>
        /// <param name="obj">The JSONObject</param>
        /// <param name="name">Name of the field where the list will be stored.</param>
        /// <param name="data">The data as a list.</param>
        public static JSONObject AddList(this JSONObject obj, string name, List<string> data)
        {
            // The array keeps the list order; an empty list gives an empty JSON array.
            var array = new JSONObject[data.Count];

            for (int i = 0; i < data.Count; i++) {
                var item = new JSONObject ();
                // Each item is set up as a string node by hand, with the type and str fields set
                // directly.
                item.type = JSONObject.Type.STRING;
                item.str = data [i];
                array [i] = item;
            }

            var json = new JSONObject (array);
            obj.AddField (name, json);

            return obj;
        }
    }
}
