/*
 * Holds the event details that the connect request returns inside its data field; each JSON
 * attribute maps a wire key, such as title, onto its property, such as Name.
 */
using System;
using System.Text.Json.Serialization;
using evdaro.Competition;


namespace ValdeRix.Communication;

[Serializable]
public class ConnectResponseDto
{

    [JsonPropertyName("eventid")]
    public string EventId { get; set; }
    [JsonPropertyName("title")]
    public string Name { get; set; }
    [JsonPropertyName("location")]
    public string Location { get; set; }
    [JsonPropertyName("date")]
    public DateTime Date { get; set; }
    [JsonPropertyName("run")]
    public string Run { get; set; }
}
