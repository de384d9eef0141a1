// Stand-in for FullSerializer's data model: fsData (a JSON tree), fsResult, the JSON parser and printer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace FullSerializer
{
    public enum fsDataType { Array, Object, Double, Int64, Boolean, String, Null }

    /// <summary>
    /// One JSON value. The As* accessors throw when the value is of another kind.
    /// </summary>
    public sealed class fsData
    {
        private readonly object value;

        public fsDataType Type { get; }

        public fsData() { Type = fsDataType.Null; }
        public fsData(bool boolean) { Type = fsDataType.Boolean; value = boolean; }
        public fsData(double number) { Type = fsDataType.Double; value = number; }
        public fsData(long number) { Type = fsDataType.Int64; value = number; }
        public fsData(string text) { Type = text == null ? fsDataType.Null : fsDataType.String; value = text; }
        public fsData(List<fsData> list) { Type = fsDataType.Array; value = list; }
        public fsData(Dictionary<string, fsData> dict) { Type = fsDataType.Object; value = dict; }

        public bool IsNull { get { return Type == fsDataType.Null; } }
        public bool IsDictionary { get { return Type == fsDataType.Object; } }
        public bool IsList { get { return Type == fsDataType.Array; } }

        public bool AsBool { get { return As<bool>(fsDataType.Boolean); } }
        /// <summary>
        /// Int64 data is also read as a double here, by widening the stored long, so a whole-number
        /// JSON value works where a double is asked for. FullSerializer's AsDouble casts strictly
        /// and throws on Int64 data.
        /// </summary>
        public double AsDouble { get { return Type == fsDataType.Int64 ? (long)value : As<double>(fsDataType.Double); } }
        public long AsInt64 { get { return As<long>(fsDataType.Int64); } }
        public string AsString { get { return As<string>(fsDataType.String); } }
        public List<fsData> AsList { get { return As<List<fsData>>(fsDataType.Array); } }
        public Dictionary<string, fsData> AsDictionary { get { return As<Dictionary<string, fsData>>(fsDataType.Object); } }

        private T As<T>(fsDataType expected)
        {
            if (Type != expected)
                throw new InvalidCastException("fsData is " + Type + ", not " + expected);
            return (T)value;
        }
    }

    /// <summary>
    /// The outcome of a step: success or failure, with messages. Adding results keeps every
    /// message and fails if either failed.
    /// </summary>
    public struct fsResult
    {
        private bool failed;
        private List<string> messages;

        public static readonly fsResult Success = new fsResult();

        public static fsResult Fail(string message) { return new fsResult { failed = true, messages = new List<string> { message } }; }

        public bool Failed { get { return failed; } }
        public bool Succeeded { get { return !failed; } }

        public string FormattedMessages { get { return messages == null ? string.Empty : string.Join(",\n", messages); } }

        public static fsResult operator +(fsResult a, fsResult b)
        {
            if (a.messages == null && b.messages == null)
                return new fsResult { failed = a.failed || b.failed };
            return new fsResult { failed = a.failed || b.failed, messages = (a.messages ?? new List<string>()).Concat(b.messages ?? new List<string>()).ToList() };
        }

        /// <summary>Throws on failure or on any warning.</summary>
        public void AssertSuccessWithoutWarnings()
        {
            if (failed || (messages != null && messages.Count > 0))
                throw new Exception(FormattedMessages);
        }
    }

    public static class fsJsonParser
    {
        /// <summary>Returns null when the text is not JSON.</summary>
        public static fsData Parse(string json)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(json))
                    return Read(document.RootElement);
            }
            catch (JsonException)
            {
                // Invalid JSON gives null here instead of an exception. FullSerializer's
                // one-argument Parse asserts success and throws when the text does not parse.
                return null;
            }
        }

        private static fsData Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.String: return new fsData(element.GetString());
                case JsonValueKind.True: return new fsData(true);
                case JsonValueKind.False: return new fsData(false);
                case JsonValueKind.Number:
                    return element.TryGetInt64(out long whole) ? new fsData(whole) : new fsData(element.GetDouble());
                case JsonValueKind.Array: return new fsData(element.EnumerateArray().Select(Read).ToList());
                case JsonValueKind.Object:
                    var dict = new Dictionary<string, fsData>();
                    foreach (JsonProperty property in element.EnumerateObject())
                        dict[property.Name] = Read(property.Value);
                    return new fsData(dict);
                default: return new fsData();
            }
        }
    }

    public static class fsJsonPrinter
    {
        public static string PrettyJson(fsData data) { return Print(data, true); }

        public static string CompressedJson(fsData data) { return Print(data, false); }

        private static string Print(fsData data, bool indented)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = indented, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                    Write(writer, data);
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static void Write(Utf8JsonWriter writer, fsData data)
        {
            switch (data.Type)
            {
                case fsDataType.String: writer.WriteStringValue(data.AsString); break;
                case fsDataType.Boolean: writer.WriteBooleanValue(data.AsBool); break;
                case fsDataType.Int64: writer.WriteNumberValue(data.AsInt64); break;
                case fsDataType.Double: writer.WriteNumberValue(data.AsDouble); break;
                case fsDataType.Array:
                    writer.WriteStartArray();
                    foreach (fsData item in data.AsList)
                        Write(writer, item);
                    writer.WriteEndArray();
                    break;
                case fsDataType.Object:
                    writer.WriteStartObject();
                    foreach (KeyValuePair<string, fsData> pair in data.AsDictionary)
                    {
                        writer.WritePropertyName(pair.Key);
                        Write(writer, pair.Value);
                    }
                    writer.WriteEndObject();
                    break;
                default: writer.WriteNullValue(); break;
            }
        }
    }
}
