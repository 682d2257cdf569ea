/*
 * Turns a subclass's rule definitions into per-actor results. For each actor key, Apply runs every
 * rule's Factory with that actor, the tracker and the kills, and stores the copies it returns.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Analytics
{
    public abstract class Rules
    {
        public Dictionary<byte, List<Rule>> Apply(Tracker tracker, Kills kills, Dictionary<byte, Actor> actors)
        {
            var result = new Dictionary<byte, List<Rule>>();
            foreach (var pair in actors)
            {
                var identity = pair.Key;
                // Every rule in RulesDef needs a non-null Factory. RulesDef is read again for each
                // actor.
                var ruleList = RulesDef
                    .Select(rule => rule.Factory(identity, tracker, kills, rule)).ToList();
                result[identity] = ruleList;
            }
            return result;
        }

        public abstract List<Rule> RulesDef { get; }
    }
}
