// Stand-in for the Unity JSONObject library: a JSON tree node; parsing is handed to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

/// <summary>
/// One JSON value: an object (keys and list side by side), an array (list), a string, a number,
/// a bool or null. Fields are public, as the callers set type and str directly.
/// </summary>
public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public float n;
    public long i;
    public bool b;
    /// <summary>Whole numbers are kept and written as integers.</summary>
    bool isInteger;

    public JSONObject()
    {
    }

    /// <summary>Parses JSON text; blank text gives a null node, invalid text throws.</summary>
    public JSONObject(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return;
        using (JsonDocument document = JsonDocument.Parse(json))
            Read(document.RootElement);
    }

    public JSONObject(long value)
    {
        type = Type.NUMBER;
        i = value;
        n = value;
        isInteger = true;
    }

    public JSONObject(float value)
    {
        type = Type.NUMBER;
        n = value;
        i = (long)value;
    }

    public JSONObject(bool value)
    {
        type = Type.BOOL;
        b = value;
    }

    public JSONObject(Dictionary<string, JSONObject> fields)
    {
        type = Type.OBJECT;
        keys = new List<string>(fields.Keys);
        list = new List<JSONObject>(fields.Values);
    }

    public JSONObject(JSONObject[] items)
    {
        type = Type.ARRAY;
        list = new List<JSONObject>(items);
    }

    public static JSONObject Create(long value) { return new JSONObject(value); }

    /// <summary>Parses JSON text, like the string constructor.</summary>
    public static JSONObject Create(string json) { return new JSONObject(json); }

    public static JSONObject CreateStringObject(string value)
    {
        return new JSONObject { type = Type.STRING, str = value };
    }

    public JSONObject this[string name] { get { return GetField(name); } }

    public bool HasField(string name)
    {
        return keys != null && keys.Contains(name);
    }

    /// <summary>The first field of that name, or null.</summary>
    public JSONObject GetField(string name)
    {
        int index = keys == null ? -1 : keys.IndexOf(name);
        return index < 0 ? null : list[index];
    }

    /// <summary>Appends a field; a null node becomes an object first.</summary>
    public void AddField(string name, JSONObject value)
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            keys = new List<string>();
            list = new List<JSONObject>();
        }
        keys.Add(name);
        list.Add(value ?? new JSONObject());
    }

    public void AddField(string name, string value) { AddField(name, CreateStringObject(value)); }
    public void AddField(string name, bool value) { AddField(name, new JSONObject(value)); }
    public void AddField(string name, long value) { AddField(name, new JSONObject(value)); }
    public void AddField(string name, float value) { AddField(name, new JSONObject(value)); }

    /// <summary>Replaces the field of that name, or adds it.</summary>
    public void SetField(string name, JSONObject value)
    {
        int index = keys == null ? -1 : keys.IndexOf(name);
        if (index < 0)
            AddField(name, value);
        else
            list[index] = value;
    }

    public void SetField(string name, long value) { SetField(name, new JSONObject(value)); }

    /// <summary>Compact JSON text.</summary>
    public override string ToString()
    {
        using (var stream = new MemoryStream())
        {
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                Write(writer);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    void Write(Utf8JsonWriter writer)
    {
        switch (type)
        {
            case Type.STRING: writer.WriteStringValue(str); break;
            case Type.BOOL: writer.WriteBooleanValue(b); break;
            case Type.NUMBER:
                if (isInteger) writer.WriteNumberValue(i); else writer.WriteNumberValue(n);
                break;
            case Type.ARRAY:
                writer.WriteStartArray();
                foreach (JSONObject item in list)
                    item.Write(writer);
                writer.WriteEndArray();
                break;
            case Type.OBJECT:
                writer.WriteStartObject();
                for (int index = 0; index < list.Count; index++)
                {
                    writer.WritePropertyName(keys[index]);
                    list[index].Write(writer);
                }
                writer.WriteEndObject();
                break;
            default: writer.WriteNullValue(); break;
        }
    }

    void Read(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.String:
                type = Type.STRING;
                str = element.GetString();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = element.GetBoolean();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                isInteger = element.TryGetInt64(out i);
                n = isInteger ? i : (float)element.GetDouble();
                if (!isInteger) i = (long)n;
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JsonElement item in element.EnumerateArray())
                    list.Add(FromElement(item));
                break;
            case JsonValueKind.Object:
                type = Type.OBJECT;
                keys = new List<string>();
                list = new List<JSONObject>();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    keys.Add(property.Name);
                    list.Add(FromElement(property.Value));
                }
                break;
        }
    }

    static JSONObject FromElement(JsonElement element)
    {
        var node = new JSONObject();
        node.Read(element);
        return node;
    }
}
