/*
 * Adds up one actor's rule results from a per-actor rule map, giving 0 when the lookup for that
 * actor returns no list.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Utils;

namespace ObvaRix.Mars.Engine.Analytics
{
    public static class RichRules
    {
        public static int SumOf(this Dictionary<byte, List<Rule>> rules, byte identity)
        {
            var ruleList = rules.GetSafe(identity);
            return ruleList != null ? ruleList.Select(r => r.Result).Sum() : 0;
        }
    }
}
