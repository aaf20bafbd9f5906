/*
 * Stores timing settings with System.Text.Json as a wrapper object holding the class name and the
 * values. On reading, it looks that name up among the known timing-settings classes and
 * deserializes the values as that class.
 */
using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ValdeRix
{
    /// <summary>
    /// Writes any timing settings with the name of its class beside its values, and reads that
    /// class back: {"Type": "RaceresultDecoderTimingSettings", "Value": {...}}.
    /// </summary>
    public class CustomJsonConverter : JsonConverter<evdaro.Communication.Timing.TimingSettings>
    {
        public override evdaro.Communication.Timing.TimingSettings Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using var document = JsonDocument.ParseValue(ref reader);
            var typeName = document.RootElement.GetProperty("Type").GetString();
            // Only the short class name is matched, so an unknown name throws in Single, and a
            // missing Type or Value throws in GetProperty.
            var type = evdaro.Communication.Timing.TimingSettings.AllTimingSettingsTypes.Single(t => t.Name == typeName);
            return (evdaro.Communication.Timing.TimingSettings)document.RootElement.GetProperty("Value").Deserialize(type, options);
        }

        public override void Write(Utf8JsonWriter writer, evdaro.Communication.Timing.TimingSettings value, JsonSerializerOptions options)
        {
            writer.WriteStartObject();
            writer.WriteString("Type", value.GetType().Name);
            writer.WritePropertyName("Value");
            // Serializing under the runtime class writes that class's own properties and does not
            // pick this base-type converter again.
            JsonSerializer.Serialize(writer, value, value.GetType(), options);
            writer.WriteEndObject();
        }
    }
}
