// Stands in for the JSONObject library (a JSON tree for Unity): a replacement that parses and prints real JSON
// text on System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    public delegate void FieldNotFound(string name);

    public Type type = Type.NULL;
    // Children of an ARRAY, or the values of an OBJECT (keys[k] names list[k]).
    public List<JSONObject> list;
    public List<string> keys;
    public string str;
    public double n;
    public bool useInt;
    public long i;
    public bool b;

    public JSONObject()
    {
    }

    public JSONObject(Type t)
    {
        type = t;
        if (t == Type.ARRAY || t == Type.OBJECT)
            list = new List<JSONObject>();
        if (t == Type.OBJECT)
            keys = new List<string>();
    }

    // Parses JSON text; empty or malformed text gives a NULL object.
    public JSONObject(string str) : this(str, false)
    {
    }

    public JSONObject(string str, bool strict)
    {
        // The strict argument is ignored in this stub, so any JSON value is accepted at the root;
        // the JSONObject library in strict mode accepts only text that starts with an object or an
        // array.
        if (string.IsNullOrEmpty(str))
            return;
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(str))
                Read(doc.RootElement);
        }
        catch (JsonException)
        {
            type = Type.NULL;
            list = null;
            keys = null;
        }
    }

    private void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                list = new List<JSONObject>();
                keys = new List<string>();
                foreach (JsonProperty p in e.EnumerateObject())
                {
                    JSONObject child = new JSONObject();
                    child.Read(p.Value);
                    keys.Add(p.Name);
                    list.Add(child);
                }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                list = new List<JSONObject>();
                foreach (JsonElement item in e.EnumerateArray())
                {
                    JSONObject child = new JSONObject();
                    child.Read(item);
                    list.Add(child);
                }
                break;
            case JsonValueKind.String:
                type = Type.STRING;
                str = e.GetString();
                break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                n = e.GetDouble();
                useInt = e.TryGetInt64(out i);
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

    public void Add(JSONObject obj)
    {
        if (type != Type.ARRAY)
        {
            type = Type.ARRAY;
            list = new List<JSONObject>();
            keys = null;
        }
        list.Add(obj);
    }

    public void AddField(string name, JSONObject obj)
    {
        if (type != Type.OBJECT)
        {
            type = Type.OBJECT;
            list = new List<JSONObject>();
            keys = new List<string>();
        }
        keys.Add(name);
        list.Add(obj ?? new JSONObject());
    }

    public void AddField(string name, string val)
    {
        JSONObject obj = new JSONObject();
        if (val != null)
        {
            obj.type = Type.STRING;
            obj.str = val;
        }
        AddField(name, obj);
    }

    public void AddField(string name, bool val)
    {
        AddField(name, new JSONObject { type = Type.BOOL, b = val });
    }

    public void AddField(string name, int val)
    {
        AddField(name, new JSONObject { type = Type.NUMBER, n = val, i = val, useInt = true });
    }

    public void AddField(string name, float val)
    {
        AddField(name, new JSONObject { type = Type.NUMBER, n = val });
    }

    public bool HasField(string name)
    {
        return keys != null && keys.Contains(name);
    }

    // The first field of that name, or null.
    public JSONObject GetField(string name)
    {
        if (type != Type.OBJECT || keys == null)
            return null;
        int k = keys.IndexOf(name);
        return k < 0 ? null : list[k];
    }

    // Each GetField(ref ...) sets the field when this object has it with a value of that kind, else calls fail.
    public bool GetField(ref string field, string name, FieldNotFound fail = null)
    {
        JSONObject obj = GetField(name);
        if (obj != null && obj.type == Type.STRING)
        {
            field = obj.str;
            return true;
        }
        if (fail != null) fail(name);
        return false;
    }

    public bool GetField(ref float field, string name, FieldNotFound fail = null)
    {
        JSONObject obj = GetField(name);
        if (obj != null && obj.type == Type.NUMBER)
        {
            field = (float)obj.n;
            return true;
        }
        if (fail != null) fail(name);
        return false;
    }

    public bool GetField(ref int field, string name, FieldNotFound fail = null)
    {
        JSONObject obj = GetField(name);
        if (obj != null && obj.type == Type.NUMBER)
        {
            field = obj.useInt ? (int)obj.i : (int)obj.n;
            return true;
        }
        if (fail != null) fail(name);
        return false;
    }

    public bool GetField(ref bool field, string name, FieldNotFound fail = null)
    {
        JSONObject obj = GetField(name);
        if (obj != null && obj.type == Type.BOOL)
        {
            field = obj.b;
            return true;
        }
        if (fail != null) fail(name);
        return false;
    }

    // The JSON text of this object (compact).
    public override string ToString()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            JsonWriterOptions options = new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
            using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, options))
                Write(writer);
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private void Write(Utf8JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int k = 0; k < list.Count; k++)
                {
                    w.WritePropertyName(keys[k]);
                    list[k].Write(w);
                }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (JSONObject child in list)
                    child.Write(w);
                w.WriteEndArray();
                break;
            case Type.STRING:
                w.WriteStringValue(str);
                break;
            case Type.NUMBER:
                if (useInt)
                    w.WriteNumberValue(i);
                else if (double.IsNaN(n) || double.IsInfinity(n))
                    w.WriteNullValue();
                else if ((double)(float)n == n)
                    w.WriteNumberValue((float)n);
                else
                    w.WriteNumberValue(n);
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
