/*
 * Reads and writes nullable TimeSpan values as JSON strings in TimeSpan's default text form, and
 * writes JSON null when there is no value.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

class NullableTimeSpanJsonConverter : JsonConverter<TimeSpan?>
{
    public override TimeSpan? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        var value = reader.GetString();

        // Text that MessageFormatter.IsNull accepts becomes null; any other text must parse, or
        // TimeSpan.Parse throws.
        if (MessageFormatter.IsNull(value))
        {
            return null;
        }

        return TimeSpan.Parse(value);
    }

    public override void Write(Utf8JsonWriter writer, TimeSpan? value, JsonSerializerOptions options)
    {
        if (value == null)
        {
            writer.WriteNullValue();
        }
        else
        {
            // Example: 90 seconds is written as "00:01:30", which Read parses back.
            writer.WriteStringValue(value.ToString());
        }
    }

}
