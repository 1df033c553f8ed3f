/*
 * JSON converter that lets a List<T> accept either an array or a single object, wrapping the
 * object in a one-item list.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Collections.Generic;

public class SingleOrArrayConverter<T> : JsonConverter<List<T>>
{
    public override List<T> Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var list = new List<T>();

        if (reader.TokenType == JsonTokenType.StartArray)
        {
            return JsonSerializer.Deserialize<List<T>>(ref reader, options)!;
        }

        if (reader.TokenType == JsonTokenType.StartObject)
        {
            var single = JsonSerializer.Deserialize<T>(ref reader, options);
            if (single != null) list.Add(single);
            return list;
        }

        // Any other token, such as null, a string or a number, yields an empty list.
        return list;
    }

    /// <summary>
    /// Always writes an array, so a single-object input is written back as a one-element array.
    /// </summary>
    public override void Write(Utf8JsonWriter writer, List<T> value, JsonSerializerOptions options)
        => JsonSerializer.Serialize(writer, value, options);

}
