// Stand-in for MiniJSON as the Infinario SDK carries it (namespace Infinario.MiniJSON): Json.Deserialize
// turns JSON text into Dictionary<string, object> (keys in order) / List<object> / string / long /
// double / bool / null, and Json.Serialize writes such values (and other dictionaries, lists,
// numbers and chars) back as compact JSON text. Text that is not JSON deserializes to null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace Infinario.MiniJSON
{
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (var document = JsonDocument.Parse(json))
                {
                    return Read(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        /// <summary>
        /// Compact JSON of obj: IDictionary as an object (keys as text), other IEnumerable as an
        /// array, numbers, bools, strings and chars as themselves, null and non-finite numbers as
        /// null, anything else as the string of its ToString().
        /// </summary>
        public static string Serialize(object obj)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
                {
                    Write(writer, obj);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

        private static object Read(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (var property in element.EnumerateObject()) dictionary[property.Name] = Read(property.Value);
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (var item in element.EnumerateArray()) list.Add(Read(item));
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    if (element.TryGetInt64(out whole)) return whole;
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        private static void Write(Utf8JsonWriter writer, object value)
        {
            if (value == null) writer.WriteNullValue();
            else if (value is string) writer.WriteStringValue((string)value);
            else if (value is bool) writer.WriteBooleanValue((bool)value);
            else if (value is char) writer.WriteStringValue(value.ToString());
            else if (value is IDictionary)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    writer.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    Write(writer, entry.Value);
                }
                writer.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (var item in (IEnumerable)value) Write(writer, item);
                writer.WriteEndArray();
            }
            else if (value is float)
            {
                var single = (float)value;
                if (float.IsFinite(single)) writer.WriteNumberValue(single);
                else writer.WriteNullValue();
            }
            else if (value is double)
            {
                var number = (double)value;
                if (double.IsFinite(number)) writer.WriteNumberValue(number);
                else writer.WriteNullValue();
            }
            else if (value is decimal) writer.WriteNumberValue((decimal)value);
            else if (value is ulong) writer.WriteNumberValue((ulong)value);
            else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long)
            {
                writer.WriteNumberValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else writer.WriteStringValue(value.ToString());
        }
    }
}
