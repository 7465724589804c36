/*
 * Stand-in for the JSON helper the game's Localization and RecordTable call, over System.Text.Json.
 * An object keeps its keys in the order they were read or added, repeated keys included; text that
 * is not JSON gives a NULL object.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public float n;
    public bool b;

    public JSONObject(Type t)
    {
        type = t;
    }

    public JSONObject(string text)
    {
        try
        {
            using (var doc = JsonDocument.Parse(text))
                Read(doc.RootElement);
        }
        catch (JsonException)
        {
            type = Type.NULL;
        }
    }

    JSONObject(JsonElement e)
    {
        Read(e);
    }

    void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (var p in e.EnumerateObject())
                {
                    keys.Add(p.Name);
                    list.Add(new JSONObject(p.Value));
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (var item in e.EnumerateArray())
                    list.Add(new JSONObject(item));
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                n = (float)e.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                type = Type.BOOL;
                b = e.GetBoolean();
                break;
            default:
                type = Type.NULL;
                break;
        }
    }

    public void AddField(string name, int value)
    {
        type = Type.OBJECT;
        keys.Add(name);
        list.Add(new JSONObject(Type.NUMBER) { n = value });
    }

    public void Add(JSONObject item)
    {
        type = Type.ARRAY;
        list.Add(item);
    }

    public string Print()
    {
        var stream = new MemoryStream();
        using (var writer = new Utf8JsonWriter(stream))
            Write(writer);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    void Write(Utf8JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int i = 0; i < list.Count; i++)
                {
                    w.WritePropertyName(keys[i]);
                    list[i].Write(w);
                }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (var item in list)
                    item.Write(w);
                w.WriteEndArray();
                break;
            case Type.STRING:
                w.WriteStringValue(str);
                break;
            case Type.NUMBER:
                w.WriteRawValue(((double)n).ToString("R", CultureInfo.InvariantCulture));
                break;
            case Type.BOOL:
                w.WriteBooleanValue(b);
                break;
            default:
                w.WriteNullValue();
                break;
        }
    }
}
