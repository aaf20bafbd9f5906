/*
 * Converts competition Time values to and from JSON strings as a time of day, writing at
 * ten-thousandths precision and reading with Time.ParseTimeOfDay.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using evdaro.Competition;

class TimeOfDayJsonConverter : JsonConverter<Time>
{
    public override Time Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
    {
        return Time.ParseTimeOfDay(reader.GetString());
    }

    public override void Write(Utf8JsonWriter writer, Time value, JsonSerializerOptions options)
    {
        writer.WriteStringValue(value.ToTimeOfDayString(Precision.Tenthousandths));
    }

}
