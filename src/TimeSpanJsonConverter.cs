/*
 * Stores a TimeSpan as its default string, for example "1.02:03:04" for 1 day 2 h 3 min 4 s, and
 * reads it back with TimeSpan.Parse, which throws on other text.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

class TimeSpanJsonConverter : JsonConverter<TimeSpan>
{
    public override TimeSpan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return TimeSpan.Parse(reader.GetString());
    }

    public override void Write(Utf8JsonWriter writer, TimeSpan value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value.ToString());
    }
}
