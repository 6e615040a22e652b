// Stand-in for the "JSON Object" asset (JSONObject): a JSON tree of objects, arrays, strings, numbers and bools; parsing and writing go through System.Text.Json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys;
    public string str;
    public float n;
    public bool b;

    public float f
    {
        get { return n; }
    }

    public int Count
    {
        get { return list.Count; }
    }

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT)
        {
            list = new List<JSONObject>();
        }
        if (t == Type.OBJECT)
        {
            keys = new List<string>();
        }
    }

    public JSONObject(bool value)
    {
        type = Type.BOOL;
        b = value;
    }

    public JSONObject(float value)
    {
        type = Type.NUMBER;
        n = value;
    }

    public JSONObject(int value)
    {
        type = Type.NUMBER;
        n = value;
    }

    public JSONObject(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return;
        }
        try
        {
            JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(text, options))
            {
                Read(this, doc.RootElement);
            }
        }
        catch (JsonException)
        {
            type = Type.NULL;
            list = new List<JSONObject>();
            keys = null;
        }
    }

    public static JSONObject CreateStringObject(string value)
    {
        JSONObject obj = new JSONObject();
        obj.type = Type.STRING;
        obj.str = value;
        return obj;
    }

    static void Read(JSONObject obj, JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                obj.type = Type.OBJECT;
                obj.list = new List<JSONObject>();
                obj.keys = new List<string>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    JSONObject child = new JSONObject();
                    Read(child, p.Value);
                    obj.keys.Add(p.Name);
                    obj.list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                obj.type = Type.ARRAY;
                obj.list = new List<JSONObject>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    JSONObject child = new JSONObject();
                    Read(child, item);
                    obj.list.Add(child);
                }
                break;
            case JsonValueKind.String:
                obj.type = Type.STRING;
                obj.str = e.GetString();
                break;
            case JsonValueKind.Number:
                obj.type = Type.NUMBER;
                obj.n = (float)e.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                obj.type = Type.BOOL;
                obj.b = e.GetBoolean();
                break;
            default:
                obj.type = Type.NULL;
                break;
        }
    }

    public void Add(JSONObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            if (list == null)
            {
                list = new List<JSONObject>();
            }
        }
        list.Add(obj);
    }

    public void Add(string value)
    {
        Add(CreateStringObject(value));
    }

    public void Add(float value)
    {
        Add(new JSONObject(value));
    }

    public void Add(int value)
    {
        Add(new JSONObject(value));
    }

    public void Add(bool value)
    {
        Add(new JSONObject(value));
    }

    public void AddField(string name, JSONObject obj)
    {
        if (obj == null)
        {
            return;
        }
        if (type != Type.OBJECT)
        {
            if (keys == null)
            {
                keys = new List<string>();
            }
            if (type == Type.ARRAY)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    keys.Add(i.ToString());
                }
            }
            else if (list == null)
            {
                list = new List<JSONObject>();
            }
            type = Type.OBJECT;
        }
        keys.Add(name);
        list.Add(obj);
    }

    public void AddField(string name, string value)
    {
        AddField(name, CreateStringObject(value));
    }

    public void AddField(string name, float value)
    {
        AddField(name, new JSONObject(value));
    }

    public void AddField(string name, int value)
    {
        AddField(name, new JSONObject(value));
    }

    public void AddField(string name, bool value)
    {
        AddField(name, new JSONObject(value));
    }

    public void SetField(string name, JSONObject obj)
    {
        if (HasField(name))
        {
            // The field is replaced where it stands, so its key keeps its place in ToString
            // output. The JSON Object asset instead removes the field and adds it again at the
            // end. Given null, the asset drops the field, while here the slot keeps null and is
            // written as null.
            list[keys.IndexOf(name)] = obj;
        }
        else
        {
            AddField(name, obj);
        }
    }

    public void SetField(string name, string value)
    {
        SetField(name, CreateStringObject(value));
    }

    public void SetField(string name, float value)
    {
        SetField(name, new JSONObject(value));
    }

    public void SetField(string name, int value)
    {
        SetField(name, new JSONObject(value));
    }

    public void SetField(string name, bool value)
    {
        SetField(name, new JSONObject(value));
    }

    public void RemoveField(string name)
    {
        if (keys == null)
        {
            return;
        }
        int index = keys.IndexOf(name);
        if (index >= 0)
        {
            keys.RemoveAt(index);
            list.RemoveAt(index);
        }
    }

    public bool HasField(string name)
    {
        return type == Type.OBJECT && keys != null && keys.Contains(name);
    }

    public JSONObject GetField(string name)
    {
        if (!HasField(name))
        {
            return null;
        }
        return list[keys.IndexOf(name)];
    }

    public JSONObject this[int index]
    {
        get { return list != null && index >= 0 && index < list.Count ? list[index] : null; }
        set
        {
            if (list != null && index >= 0 && index < list.Count)
            {
                list[index] = value;
            }
        }
    }

    public JSONObject this[string index]
    {
        get { return GetField(index); }
        set { SetField(index, value); }
    }

    public override string ToString()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping, SkipValidation = true };
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    void Write(Utf8JsonWriter writer)
    {
        switch (type)
        {
            case Type.OBJECT:
                writer.WriteStartObject();
                for (int i = 0; i < list.Count; i++)
                {
                    writer.WritePropertyName(keys[i]);
                    WriteChild(writer, list[i]);
                }
                writer.WriteEndObject();
                break;
            case Type.ARRAY:
                writer.WriteStartArray();
                foreach (JSONObject child in list)
                {
                    WriteChild(writer, child);
                }
                writer.WriteEndArray();
                break;
            case Type.STRING:
                writer.WriteStringValue(str);
                break;
            case Type.NUMBER:
                // Infinity and NaN are written as JSON null here, while the JSON Object asset
                // writes them as the quoted strings it uses for those values.
                if (float.IsFinite(n))
                {
                    writer.WriteNumberValue(n);
                }
                else
                {
                    writer.WriteNullValue();
                }
                break;
            case Type.BOOL:
                writer.WriteBooleanValue(b);
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }

    static void WriteChild(Utf8JsonWriter writer, JSONObject child)
    {
        if (child == null)
        {
            writer.WriteNullValue();
        }
        else
        {
            child.Write(writer);
        }
    }
}
