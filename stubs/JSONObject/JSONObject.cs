// Stand-in for the Unity asset-store "JSONObject" class (global namespace): one JSON value (object,
// array, string, number, bool or null) that the game parses from text or builds field by field,
// reads by key or index, and prints as compact JSON with object keys in their order. Only the
// members the game calls. Text that is not JSON parses to a NULL value rather than throwing.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public class JSONObject
{
    public enum Type { NULL, STRING, NUMBER, OBJECT, ARRAY, BOOL }

    private Type _type;
    /// <summary>Items of an array, or values of an object (beside _keys).</summary>
    private readonly List<JSONObject> _list = new List<JSONObject>();
    /// <summary>Keys of an object, in order; _keys[i] names _list[i].</summary>
    private readonly List<string> _keys = new List<string>();
    private string _str;
    private double _number;
    private bool _bool;

    #region constructors

    /// <summary>A NULL value that becomes an object on the first AddField.</summary>
    public JSONObject()
    {
    }

    /// <summary>An empty value of that type (an OBJECT prints as {}, an ARRAY as []).</summary>
    public JSONObject(Type type)
    {
        _type = type;
    }

    public JSONObject(string text) : this(text, -2, false, false)
    {
    }

    /// <summary>
    /// Parses JSON text. A negative maxDepth keeps every level; otherwise objects and arrays nested
    /// deeper than maxDepth below the top value become NULL, or with keepDeeperAsText a STRING
    /// holding their JSON text. Unless strict, comments and trailing commas are allowed. Text that is
    /// empty or not JSON gives a NULL value.
    /// </summary>
    public JSONObject(string text, int maxDepth, bool keepDeeperAsText, bool strict)
    {
        if (string.IsNullOrEmpty(text)) return;
        var options = new JsonDocumentOptions
        {
            AllowTrailingCommas = !strict,
            CommentHandling = strict ? JsonCommentHandling.Disallow : JsonCommentHandling.Skip
        };
        try
        {
            using (var document = JsonDocument.Parse(text, options))
            {
                Read(document.RootElement, 0, maxDepth, keepDeeperAsText);
            }
        }
        catch (JsonException)
        {
            _type = Type.NULL;
            _list.Clear();
            _keys.Clear();
        }
    }

    /// <summary>An object of string fields, in the dictionary's order.</summary>
    public JSONObject(Dictionary<string, string> fields) : this(Type.OBJECT)
    {
        foreach (var field in fields) AddField(field.Key, field.Value);
    }

    /// <summary>An object of the given values, in the dictionary's order.</summary>
    public JSONObject(Dictionary<string, JSONObject> fields) : this(Type.OBJECT)
    {
        foreach (var field in fields) AddField(field.Key, field.Value);
    }

    /// <summary>An array of the given values.</summary>
    public JSONObject(JSONObject[] items) : this(Type.ARRAY)
    {
        foreach (var item in items) _list.Add(item ?? new JSONObject());
    }

    #endregion

    #region values

    public Type type { get { return _type; } }

    public bool IsArray { get { return _type == Type.ARRAY; } }

    /// <summary>The text of a STRING (unescaped); null for other types.</summary>
    public string str { get { return _str; } }

    /// <summary>The value of a NUMBER as a float; 0 for other types.</summary>
    public float n { get { return (float)_number; } }

    /// <summary>The same as n.</summary>
    public float f { get { return (float)_number; } }

    /// <summary>The value of a BOOL; false for other types.</summary>
    public bool b { get { return _bool; } }

    /// <summary>The items of an array, or the values of an object in key order.</summary>
    public List<JSONObject> list { get { return _list; } }

    public int Count { get { return _list.Count; } }

    /// <summary>Lets "if (json)" test for a value that is there.</summary>
    public static implicit operator bool(JSONObject value)
    {
        return (object)value != null;
    }

    #endregion

    #region fields

    /// <summary>The item at that index of an array (or value of an object).</summary>
    public JSONObject this[int index] { get { return _list[index]; } }

    /// <summary>The field of that name, or null when there is none.</summary>
    public JSONObject this[string name] { get { return GetField(name); } }

    public bool HasField(string name)
    {
        return _type == Type.OBJECT && _keys.IndexOf(name) >= 0;
    }

    /// <summary>The first field of that name, or null when there is none or this is no object.</summary>
    public JSONObject GetField(string name)
    {
        if (_type != Type.OBJECT) return null;
        var index = _keys.IndexOf(name);
        return index >= 0 ? _list[index] : null;
    }

    /// <summary>
    /// Sets field to the named number (cut to int); when there is no such number field, leaves it
    /// and calls fail (if given) with the name. Returns whether the field was read.
    /// </summary>
    public bool GetField(ref int field, string name, Action<string> fail)
    {
        var value = GetField(name);
        if (value != null && value._type == Type.NUMBER)
        {
            field = (int)value._number;
            return true;
        }
        if (fail != null) fail(name);
        return false;
    }

    /// <summary>Adds a field at the end; a NULL value becomes an object first. A null value is stored as JSON null.</summary>
    public void AddField(string name, JSONObject value)
    {
        if (_type == Type.NULL) _type = Type.OBJECT;
        if (_type != Type.OBJECT) throw new InvalidOperationException("AddField on a JSON " + _type);
        _keys.Add(name);
        _list.Add(value ?? new JSONObject());
    }

    public void AddField(string name, string value)
    {
        AddField(name, value == null ? new JSONObject() : new JSONObject(Type.STRING) { _str = value });
    }

    public void AddField(string name, int value) { AddField(name, Number(value)); }

    public void AddField(string name, long value) { AddField(name, Number(value)); }

    /// <summary>Kept as the float's shortest text, so 0.1f prints as 0.1.</summary>
    public void AddField(string name, float value)
    {
        AddField(name, Number(float.IsFinite(value) ? double.Parse(value.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture) : value));
    }

    public void AddField(string name, double value) { AddField(name, Number(value)); }

    public void AddField(string name, bool value)
    {
        AddField(name, new JSONObject(Type.BOOL) { _bool = value });
    }

    private static JSONObject Number(double value)
    {
        return new JSONObject(Type.NUMBER) { _number = value };
    }

    #endregion

    #region text

    /// <summary>Compact JSON text (no spaces), object keys in order; non-finite numbers print as null.</summary>
    public override string ToString()
    {
        using (var stream = new MemoryStream())
        {
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                Write(writer);
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }
    }

    private void Write(Utf8JsonWriter writer)
    {
        switch (_type)
        {
            case Type.OBJECT:
                writer.WriteStartObject();
                for (var i = 0; i < _list.Count; i++)
                {
                    writer.WritePropertyName(_keys[i]);
                    _list[i].Write(writer);
                }
                writer.WriteEndObject();
                break;
            case Type.ARRAY:
                writer.WriteStartArray();
                foreach (var item in _list) item.Write(writer);
                writer.WriteEndArray();
                break;
            case Type.STRING:
                writer.WriteStringValue(_str);
                break;
            case Type.NUMBER:
                if (double.IsFinite(_number)) writer.WriteNumberValue(_number);
                else writer.WriteNullValue();
                break;
            case Type.BOOL:
                writer.WriteBooleanValue(_bool);
                break;
            default:
                writer.WriteNullValue();
                break;
        }
    }

    private void Read(JsonElement element, int depth, int maxDepth, bool keepDeeperAsText)
    {
        var isContainer = element.ValueKind == JsonValueKind.Object || element.ValueKind == JsonValueKind.Array;
        if (isContainer && maxDepth >= 0 && depth > maxDepth)
        {
            if (keepDeeperAsText)
            {
                _type = Type.STRING;
                _str = element.GetRawText();
            }
            return;
        }

        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                _type = Type.OBJECT;
                foreach (var property in element.EnumerateObject())
                {
                    var value = new JSONObject();
                    value.Read(property.Value, depth + 1, maxDepth, keepDeeperAsText);
                    _keys.Add(property.Name);
                    _list.Add(value);
                }
                break;
            case JsonValueKind.Array:
                _type = Type.ARRAY;
                foreach (var item in element.EnumerateArray())
                {
                    var value = new JSONObject();
                    value.Read(item, depth + 1, maxDepth, keepDeeperAsText);
                    _list.Add(value);
                }
                break;
            case JsonValueKind.String:
                _type = Type.STRING;
                _str = element.GetString();
                break;
            case JsonValueKind.Number:
                _type = Type.NUMBER;
                _number = element.GetDouble();
                break;
            case JsonValueKind.True:
            case JsonValueKind.False:
                _type = Type.BOOL;
                _bool = element.ValueKind == JsonValueKind.True;
                break;
            default:
                _type = Type.NULL;
                break;
        }
    }

    #endregion
}
