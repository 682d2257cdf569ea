/*
 * Describes one scoring rule: an id, a text, a reward per occurrence and an occurrence count, plus
 * a factory that builds a counted copy for a given actor. Only id, text, yields and times take
 * part in JSON.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Analytics
{
    public class Rule
    {
        [UsedImplicitly]
        private Rule()
        {
        }

        public Rule(
            int id,
            string text,
            float yields,
            Func<byte, Tracker, Kills, Rule, Rule> factory = null,
            int times = 0)
        {
            Id = id;
            Text = text;
            Yields = yields;
            Factory = factory;
            Times = times;
        }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("text")]
        public string Text { get; private set; }

        [JsonProperty("yields")]
        public float Yields { get; private set; }

        [JsonIgnore]
        public Func<byte, Tracker, Kills, Rule, Rule> Factory { get; private set; }

        [JsonProperty(propertyName: "times")]
        public int Times { get; private set; }

        /// <summary>
        /// Multiplies and rounds up. Yields 2 with Times 3 gives 6, and Yields 0.5 with Times 3
        /// gives ceiling(1.5) = 2.
        /// </summary>
        [JsonIgnore]
        public int Result => (int) Math.Ceiling(Yields*Times);

        /// <summary>
        /// Keeps id, text, yields and factory, and swaps in only the count.
        /// </summary>
        public Rule Copy(int times)
        {
            return new Rule(Id, Text, Yields, Factory, times);
        }
    }
}
