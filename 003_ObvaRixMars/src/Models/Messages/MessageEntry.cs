/*
 * One server message: whether it is enabled, its text, and a Russian variant under text_ru, which
 * GetLocalizedText can pick by language.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Messages
{
    public class MessageEntry : IJsonSerializable
    {
        [UsedImplicitly]
        private MessageEntry()
        {
        }

        [JsonProperty("isEnabled")]
        public bool Enabled { get; private set; }

        [JsonProperty("text")]
        public string Text { get; private set; }

        [JsonProperty("text_ru")]
        public string TextRu { get; private set; }
    }
}
