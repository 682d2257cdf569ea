/*
 * Holds three ten-step tables, cards, soft and power, read from flat JSON keys such as
 * cards_step_1 through cards_step_10 into private properties. Each table is exposed as a
 * dictionary keyed 1 to 10. The dictionary is built from those properties on first access and
 * cached in a backing field, so later reads return the same instance. A key missing from the JSON
 * yields 0 at that step.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class PatternStepsDef : IJsonSerializable
    {
        /// <summary>
        /// Each field stays null until its public property is first read; after that the cached
        /// dictionary is returned and never rebuilt.
        /// </summary>
        private Dictionary<int, int> cardsSteps;
        private Dictionary<int, int> softSteps;
        private Dictionary<int, int> powerSteps;

        /// <summary>
        /// The constructor is private, so other code cannot create an empty instance.
        /// </summary>
        private PatternStepsDef() { }

        /// <summary>
        /// These private properties still receive values because Newtonsoft.Json sets non-public
        /// members that carry JsonProperty.
        /// </summary>
        [JsonProperty("cards_step_1")]
        private int cardsStep1 { get; set; }

        [JsonProperty("cards_step_2")]
        private int cardsStep2 { get; set; }

        [JsonProperty("cards_step_3")]
        private int cardsStep3 { get; set; }

        [JsonProperty("cards_step_4")]
        private int cardsStep4 { get; set; }

        [JsonProperty("cards_step_5")]
        private int cardsStep5 { get; set; }

        [JsonProperty("cards_step_6")]
        private int cardsStep6 { get; set; }

        [JsonProperty("cards_step_7")]
        private int cardsStep7 { get; set; }

        [JsonProperty("cards_step_8")]
        private int cardsStep8 { get; set; }

        [JsonProperty("cards_step_9")]
        private int cardsStep9 { get; set; }

        [JsonProperty("cards_step_10")]
        private int cardsStep10 { get; set; }

        /// <summary>
        /// Maps step number to value: cards_step_3 = 5 gives CardsSteps[3] == 5. Only keys 1 to 10
        /// exist, so indexing 0 or 11 throws KeyNotFoundException. The returned dictionary is
        /// mutable and cached, so a caller's change is seen by every later reader.
        /// </summary>
        public Dictionary<int, int> CardsSteps => cardsSteps ?? (cardsSteps = new Dictionary<int, int>
        {
            {1, cardsStep1},
            {2, cardsStep2},
            {3, cardsStep3},
            {4, cardsStep4},
            {5, cardsStep5},
            {6, cardsStep6},
            {7, cardsStep7},
            {8, cardsStep8},
            {9, cardsStep9},
            {10, cardsStep10},
        });

        /// <summary>
        /// Uses the same ten-step layout as the cards keys and feeds SoftSteps.
        /// </summary>
        [JsonProperty("soft_step_1")]
        private int softStep1 { get; set; }

        [JsonProperty("soft_step_2")]
        private int softStep2 { get; set; }

        [JsonProperty("soft_step_3")]
        private int softStep3 { get; set; }

        [JsonProperty("soft_step_4")]
        private int softStep4 { get; set; }

        [JsonProperty("soft_step_5")]
        private int softStep5 { get; set; }

        [JsonProperty("soft_step_6")]
        private int softStep6 { get; set; }

        [JsonProperty("soft_step_7")]
        private int softStep7 { get; set; }

        [JsonProperty("soft_step_8")]
        private int softStep8 { get; set; }

        [JsonProperty("soft_step_9")]
        private int softStep9 { get; set; }

        [JsonProperty("soft_step_10")]
        private int softStep10 { get; set; }

        /// <summary>
        /// Built and cached the same way as CardsSteps, keyed 1 to 10.
        /// </summary>
        public Dictionary<int, int> SoftSteps => softSteps ?? (softSteps = new Dictionary<int, int>
        {
            {1, softStep1},
            {2, softStep2},
            {3, softStep3},
            {4, softStep4},
            {5, softStep5},
            {6, softStep6},
            {7, softStep7},
            {8, softStep8},
            {9, softStep9},
            {10, softStep10},
        });

        /// <summary>
        /// The third ten-step group, which feeds PowerSteps.
        /// </summary>
        [JsonProperty("power_step_1")]
        private int powerStep1 { get; set; }

        [JsonProperty("power_step_2")]
        private int powerStep2 { get; set; }

        [JsonProperty("power_step_3")]
        private int powerStep3 { get; set; }

        [JsonProperty("power_step_4")]
        private int powerStep4 { get; set; }

        [JsonProperty("power_step_5")]
        private int powerStep5 { get; set; }

        [JsonProperty("power_step_6")]
        private int powerStep6 { get; set; }

        [JsonProperty("power_step_7")]
        private int powerStep7 { get; set; }

        [JsonProperty("power_step_8")]
        private int powerStep8 { get; set; }

        [JsonProperty("power_step_9")]
        private int powerStep9 { get; set; }

        [JsonProperty("power_step_10")]
        private int powerStep10 { get; set; }

        /// <summary>
        /// Uses the same lazy build and the same 1 to 10 key range as the other two tables.
        /// </summary>
        public Dictionary<int, int> PowerSteps => powerSteps ?? (powerSteps = new Dictionary<int, int>
        {
            {1, powerStep1},
            {2, powerStep2},
            {3, powerStep3},
            {4, powerStep4},
            {5, powerStep5},
            {6, powerStep6},
            {7, powerStep7},
            {8, powerStep8},
            {9, powerStep9},
            {10, powerStep10},
        });
    }
}
