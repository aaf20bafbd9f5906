using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace evdaro.Communication.Networking
{
    internal static class HttpResponseMessageExtensions
    {
        /// <summary>
        /// Reads the body as JSON; the type names its fields with JsonPropertyName.
        /// </summary>
        public static async Task<T> GetResponseFromJson<T>(this HttpResponseMessage response)
        {
            var json = await response.Content.ReadAsStringAsync();
            return JsonSerializer.Deserialize<T>(json);
        }
    }
}
