/*
 * Models the service's reply envelope: a success flag and message on every reply, with the generic
 * subclass adding the typed data payload.
 */
using System.Text.Json.Serialization;

namespace ValdeRix.Communication
{
    public class ResponseWithDataDto<T>:ResponseDto
    {
        [JsonPropertyName("data")]
        public T Data { get; set; }
    }
    public class ResponseDto
    {
        [JsonPropertyName("success")]
        public bool IsSuccess { get; set; }
        [JsonPropertyName("message")]
        public string Message { get; set; }
    }
}
