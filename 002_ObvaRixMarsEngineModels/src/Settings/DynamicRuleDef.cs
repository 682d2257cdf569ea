/*
 * Turns a drop rule read from JSON into world items around a point. Generate picks a branch by
 * Kind, draws a number from the rule's "rnd(a, b)" text and places each item at its own
 * origin.Nearby(radius). Resource rules drop that many items worth one unit each. Armor and health
 * rules drop items worth the drawn number, as many as the scaled income covers, up to MaxItems.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    public class DynamicRuleDef : IJsonSerializable
    {
        /// <summary>
        /// Compared with Kind by exact string equality; note that this is "resource1" here, unlike
        /// ItemDef's "resources".
        /// </summary>
        public const string TypeArmor = "armor";
        public const string TypeHealth = "health";
        public const string TypeResource1 = "resource1";
        public const string TypeResource2 = "resource2";

        [JsonProperty("id")]
        public string Id { get; private set; }

        [JsonProperty("type")]
        public string Kind { get; private set; }

        [JsonProperty("factor")]
        public float Factor { get; private set; }
        
        [JsonProperty("drop_value")]
        public string DropValue { get; private set; }
        
        [JsonProperty("max_items")]
        public int MaxItems { get; private set; }
    }
    
    public static class DynamicRuleDefExtensions
    {
        /// <summary>
        /// Matches the first "rnd(A,B)" or "rnd(A, B)" anywhere in the text; A and B are digits
        /// only, so negative numbers never match.
        /// </summary>
        private static readonly Regex DropValueRegex = new Regex(@"rnd\(([0-9]+)\,\s?([0-9]+)\)");

        /// <summary>
        /// For example, "rnd(5, 10)" gives {5, 10} and unmatched text gives {0, 0}; a null
        /// DropValue makes Regex.Match throw.
        /// </summary>
        public static int[] ParseDropValue(this DynamicRuleDef ruleDef)
        {
            var dropValueMatch = DropValueRegex.Match(ruleDef.DropValue);
            if (dropValueMatch.Success && dropValueMatch.Groups.Count > 0)
            {
                int rangeA = int.Parse(dropValueMatch.Groups[1].Value);
                int rangeB = int.Parse(dropValueMatch.Groups[2].Value);

                return new []{rangeA, rangeB};
            }
            
            return new []{0, 0};
        }

        public static int GenerateDropValue(this DynamicRuleDef ruleDef)
        {
            var dropValueRange = ruleDef.ParseDropValue();
            // The int overload of Random.Range excludes the upper bound, so "rnd(1, 3)" yields 1
            // or 2, and {0, 0} yields 0.
            return UnityEngine.Random.Range(dropValueRange[0], dropValueRange[1]);
        }

        /// <summary>
        /// Returns an empty list when Kind matches none of the four constants.
        /// </summary>
        public static List<WorldItem> Generate(this DynamicRuleDef ruleDef, 
            Position origin, float radius, int incomeValue, Action<string> logAction)
        {
            var dynamicItems = new List<WorldItem>();

            if (ruleDef.Kind == DynamicRuleDef.TypeResource1)
            {
                // Here the drawn number is the item count and each item is worth 1. Factor,
                // incomeValue and MaxItems play no part, so "rnd(2, 5)" drops 2 to 4 items.
                var dropValue = ruleDef.GenerateDropValue();
                
                for (var e = 0; e < dropValue; ++e)
                {
                    var worldPosition = origin.Nearby(radius);
                    dynamicItems.Add(Commons.DynamicItems.Resource1(1, worldPosition));
                }
            }

            if (ruleDef.Kind == DynamicRuleDef.TypeResource2)
            {
                var dropValue = ruleDef.GenerateDropValue();
                
                for (var e = 0; e < dropValue; ++e)
                {
                    var worldPosition = origin.Nearby(radius);
                    dynamicItems.Add(Commons.DynamicItems.Resource2(1, worldPosition));
                }
            }

            if (ruleDef.Kind == DynamicRuleDef.TypeArmor)
            {
                var dropValue = ruleDef.GenerateDropValue();
                // The cast truncates toward zero. The count is points per drop value, capped by
                // MaxItems: income 100 with factor 0.5 gives 50, and a drop value of 20 gives 2
                // items, each worth 20. A drop value of 0 gives no items.
                var incomePoints = (int) (incomeValue * ruleDef.Factor);

                var dynamicItemCount = dropValue > 0 ? Math.Min(incomePoints / dropValue, ruleDef.MaxItems) : 0;

                for (var i = 0; i < dynamicItemCount; ++i)
                {
                    var worldPosition = origin.Nearby(radius);

                    dynamicItems.Add(Commons.DynamicItems.Armor(dropValue, worldPosition));
                }
            }

            if (ruleDef.Kind == DynamicRuleDef.TypeHealth)
            {
                var dropValue = ruleDef.GenerateDropValue();
                var incomePoints = (int)(incomeValue * ruleDef.Factor);

                // Works as in the armor branch: income 90, factor 1 and drop value 25 give 3 items
                // worth 25 each; a negative MaxItems or a negative income gives none.
                var dynamicItemCount = dropValue > 0 ? Math.Min(incomePoints / dropValue, ruleDef.MaxItems) : 0;

                for (var i = 0; i < dynamicItemCount; ++i)
                {
                    var worldPosition = origin.Nearby(radius);

                    dynamicItems.Add(Commons.DynamicItems.Health(dropValue, worldPosition));
                }
            }

            return dynamicItems;
        }
    }

    /// <summary>
    /// Top-level JSON object that holds the rules array; a missing "rules" key leaves Rules null.
    /// </summary>
    public class DynamicRules : IJsonSerializable
    {
        [UsedImplicitly]
        private DynamicRules() {}

        [JsonProperty("rules")]
        public DynamicRuleDef[] Rules { get; private set; }
    }
}
