/*
 * One release note with an integer id, its text and a Russian text under text_ru; MessagesWrapper
 * hashes the plain texts.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Messages
{
    public class ReleaseNoteEntry : IJsonSerializable
    {
        [UsedImplicitly]
        private ReleaseNoteEntry()
        {
        }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("text")]
        public string Text { get; private set; }

        [JsonProperty("text_ru")]
        public string TextRu { get; private set; }
    }
}
