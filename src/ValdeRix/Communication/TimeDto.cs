/*
 * Carries the bib and formatted time of one upload, both as strings, and shows them as bib =>
 * time.
 */
using System.Text.Json.Serialization;

namespace ValdeRix.Communication
{
    public class TimeDto
    {
        [JsonPropertyName("bib")]
        public string Bib { get; set; }
        [JsonPropertyName("time")]
        public string Time { get; set; }

        public override string ToString()
        {
            return $"{Bib} => {Time}";
        }
    }
}
