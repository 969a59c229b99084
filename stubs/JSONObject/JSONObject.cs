// Stand-in for the JSONObject library (a JSON node tree for Unity), written for this project: the members the
// scripts use; parsing and writing are handed on to System.Text.Json.
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }
    public delegate void AddJSONContents(JSONObject self);

    public Type type = Type.NULL;
    public List<JSONObject> list = new List<JSONObject>();
    public List<string> keys = new List<string>();
    public string str;
    public long i;
    public bool b;
    double? real;  // a number that is not whole; i then holds it truncated

    public JSONObject() { }
    public JSONObject(AddJSONContents content) { content(this); }

    public JSONObject(string str)
    {
        var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
        using (JsonDocument document = JsonDocument.Parse(str, options)) Read(document.RootElement);
    }

    void Read(JsonElement e)
    {
        switch (e.ValueKind)
        {
            case JsonValueKind.Object:
                type = Type.OBJECT;
                foreach (JsonProperty p in e.EnumerateObject()) { keys.Add(p.Name); list.Add(Node(p.Value)); }
                break;
            case JsonValueKind.Array:
                type = Type.ARRAY;
                foreach (JsonElement item in e.EnumerateArray()) list.Add(Node(item));
                break;
            case JsonValueKind.String: type = Type.STRING; str = e.GetString(); break;
            case JsonValueKind.Number:
                type = Type.NUMBER;
                if (e.TryGetInt64(out long whole)) i = whole;
                else { real = e.GetDouble(); i = (long)real.Value; }
                break;
            case JsonValueKind.True:
            case JsonValueKind.False: type = Type.BOOL; b = e.GetBoolean(); break;
        }
    }

    static JSONObject Node(JsonElement e) { var node = new JSONObject(); node.Read(e); return node; }

    public void Add(JSONObject obj)
    {
        if (type == Type.NULL) type = Type.ARRAY;
        // A null argument is stored as a NULL node here, and only a NULL node turns into an array;
        // the JSONObject library skips a null argument and turns any non-array node into an array.
        list.Add(obj ?? new JSONObject());
    }

    void AddField(string name, JSONObject value)
    {
        // Only a NULL node turns into an object here; the JSONObject library also converts an
        // ARRAY, giving its items their indexes as keys.
        if (type == Type.NULL) type = Type.OBJECT;
        keys.Add(name);
        list.Add(value);
    }
    public void AddField(string name, string val) { AddField(name, val == null ? new JSONObject() : new JSONObject { type = Type.STRING, str = val }); }
    public void AddField(string name, bool val) { AddField(name, new JSONObject { type = Type.BOOL, b = val }); }
    public void AddField(string name, long val) { AddField(name, new JSONObject { type = Type.NUMBER, i = val }); }
    public void AddField(string name, AddJSONContents content) { AddField(name, new JSONObject(content)); }

    /// <summary>The first field of that name, or null.</summary>
    public JSONObject GetField(string name)
    {
        int index = type == Type.OBJECT ? keys.IndexOf(name) : -1;
        return index < 0 ? null : list[index];
    }

    public string ToString(bool pretty)
    {
        var stream = new MemoryStream();
        var options = new JsonWriterOptions { Indented = pretty, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        using (var writer = new Utf8JsonWriter(stream, options)) Write(writer);
        return Encoding.UTF8.GetString(stream.ToArray());
    }

    void Write(Utf8JsonWriter w)
    {
        switch (type)
        {
            case Type.OBJECT:
                w.WriteStartObject();
                for (int k = 0; k < list.Count; k++) { w.WritePropertyName(keys[k]); list[k].Write(w); }
                w.WriteEndObject();
                break;
            case Type.ARRAY:
                w.WriteStartArray();
                foreach (JSONObject item in list) item.Write(w);
                w.WriteEndArray();
                break;
            case Type.STRING: w.WriteStringValue(str); break;
            case Type.NUMBER: if (real.HasValue) w.WriteNumberValue(real.Value); else w.WriteNumberValue(i); break;
            case Type.BOOL: w.WriteBooleanValue(b); break;
            default: w.WriteNullValue(); break;
        }
    }
}
