/*
 * JSON shape of a server error body that HttpException.GetErrorMessage parses. The private setters
 * leave filling the fields to the deserializer.
 */
using Newtonsoft.Json;
using ObvaRix.Mars.Models;

namespace ObvaRix.Mars.Net.Http {
    public class HttpErrorMessage : IJsonSerializable {
        [JsonProperty("failureId")]
        public string FailureId {get; private set;}
        [JsonProperty("type")]
        public string TypeError {get; private set;}
        [JsonProperty("message")]
        public string Message {get; private set;}
        [JsonProperty("name")]
        public string Name {get; private set;}
    }
}
