/*
 * Converts objects to and from JSON text through one shared FullSerializer serializer, writing the
 * serializer's messages to the Unity error log when a conversion fails. ToJson returns null on
 * failure, while FromJson fills the caller's instance and reports success as a bool.
 */
using FullSerializer;
using UnityEngine.Assertions;

namespace Pelsara.Framework.External
{
    public static class JsonWrapper
    {
        private static fsSerializer serializer =
            new fsSerializer();

        public static string ToJson<T>(T target, bool pretty = true)
        {
            fsData data;
            fsResult r = serializer.TrySerialize(target, out data);
            if (!r.Failed) {
                if (pretty) {
                    return fsJsonPrinter.PrettyJson(data);
                }
                return fsJsonPrinter.CompressedJson(data);
            }
            UnityEngine.Debug.LogError(r.FormattedMessages);
            return null;
        }

        public static bool FromJson<T>(this string json, ref T instance)
        {
            // Null or empty text returns false without logging and leaves the instance untouched.
            if (string.IsNullOrEmpty(json)) return false;
            fsData data = fsJsonParser.Parse(json);
            fsResult r = serializer.TryDeserialize(data, ref instance);
            if (r.Failed) {
                UnityEngine.Debug.LogError(r.FormattedMessages);
                return false;
            }
            return true;
        }
    }
}
