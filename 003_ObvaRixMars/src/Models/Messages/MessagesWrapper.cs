/*
 * Wraps the messages and release notes read from JSON and answers questions about them: which
 * enabled message to show, whether any message flags an update, a hash of the note texts, and the
 * localized text of an entry. GetLocalizedText works on any object by reflection over its
 * JsonProperty names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Assets.Sources.Util;
using ObvaRix.Mars.Util;
using Locale = ObvaRix.Mars.Util.Locale;

namespace ObvaRix.Mars.Models.Messages
{
    public class MessagesWrapper : IJsonSerializable
    {
        [UsedImplicitly]
        private MessagesWrapper()
        {
        }

        [JsonProperty("messages")]
        public List<MessageEntry> MessageEntries { get; private set; }
        
        [JsonProperty("notes")]
        public List<ReleaseNoteEntry> ReleaseNoteEntries { get; private set; }

        [CanBeNull]
        public MessageEntry FirstMessage()
        {
            // A null or empty list gives null, as does a list with no enabled entry.
            return MessageEntries.IsNullOrEmpty()
                ? null
                : MessageEntries.FirstOrDefault(e => e.Enabled);
        }
        
        public bool UpdateAvailable()
        {
            // Matches the marker as a case-sensitive substring anywhere in a text; null entries
            // and null texts are skipped.
            return MessageEntries != null && 
                   MessageEntries.Any(e => e != null && e.Text != null  && e.Text.Contains("__UPDATE_AVAILABLE"));
        }

        public string ReleaseNotesMd5()
        {
            if (ReleaseNoteEntries.IsNullOrEmpty())
                return string.Empty;

            // Null notes and null texts become empty strings, so each note keeps its position in
            // the hashed list.
            var releaseTexts = ReleaseNoteEntries.Select<ReleaseNoteEntry, object>(c => c != null && c.Text != null ? c.Text : string.Empty).ToList();
            var result = RichCrypto.Md5(releaseTexts);
            return result;
        }

        public static string GetLocalizedText(object textObject, string language = null)
        {
            if (textObject == null)
            {
                return string.Empty;
            }

            // With language RU the suffix is ru, which matches the key text_ru, so a MessageEntry
            // returns TextRu.
            var suffix = language != null ? language.ToLower() : Locale.CurrentLocale().ToLower();
            var type = textObject.GetType();
            var properties = type.GetProperties();
            var jsonProperties = properties.Where(p => p.IsDefined(typeof(JsonPropertyAttribute), false)).ToList();
            var localizedTextProperty = jsonProperties.FirstOrDefault(p =>
            {
                var attr = p.GetCustomAttribute<JsonPropertyAttribute>(false);
                return attr.PropertyName == "text_" + suffix || attr.PropertyName == "text" + suffix;
            });
            var regularTextProperty = jsonProperties.FirstOrDefault(p =>
            {
                var attr = p.GetCustomAttribute<JsonPropertyAttribute>(false);
                return attr.PropertyName == "text";
            });
            // Without a localized key the plain text value is used, and without either key the
            // result is empty.
            var regularText = regularTextProperty != null
                ? regularTextProperty.GetValue(textObject, null) as string
                : string.Empty;
            var localizedText = localizedTextProperty != null
                ? localizedTextProperty.GetValue(textObject, null) as string
                : regularText;

            return localizedText;
        }
    }
}
