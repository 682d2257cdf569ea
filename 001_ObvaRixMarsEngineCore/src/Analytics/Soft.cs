/*
 * Defines nine fixed scoring rules. Each one turns one actor's tracker counters or kill statistics
 * into a count that Rule.Result multiplies by the rule's reward.
 */
using System.Collections.Generic;

namespace ObvaRix.Mars.Engine.Analytics
{
    public class Soft : Rules
    {
        public override List<Rule> RulesDef
        {
            get
            {
                var rules = new List<Rule>();
                // Counts whole thousands of tracker key 1 using integer division, so 2999 gives 2.
                rules.Add(new Rule(1,
                    "Deal 1000 damage", 1, (identity, tracker, kills, rule) =>
                        rule.Copy(tracker.Get(identity, 1)/1000), 0));
                rules.Add(new Rule(2,
                    "Eliminate the enemy", 2, (identity, tracker, kills, rule) =>
                        rule.Copy(kills.KillsOf(identity))));
                // Divides lifetime by 60 and then by 1000, both as integer steps. For example,
                // 150000 gives 2500 and then 2.
                rules.Add(new Rule(3,
                    "Survive one minute", 1, (identity, tracker, kills, rule) =>
                        rule.Copy((int) (kills.LifeTimeOf(identity)/60/1000))));
                // Pays once to any actor with at least one tracked kill. The order of kills is not
                // checked.
                rules.Add(new Rule(4,
                    "Take first elimination", 2,
                    (identity, tracker, kills, rule) =>
                        rule.Copy(kills.KillsOf(identity) != 0 ? 1 : 0)));
                rules.Add(new Rule(5,
                    "Deal any damage", 1, (identity, tracker, kills, rule) =>
                        rule.Copy(tracker.Get(identity, 1) > 0 ? 1 : 0)));
                // Its reward is 0, so Result is always ceiling(0 × n) = 0, whatever count is read.
                rules.Add(new Rule(6,
                    "Take any item", 0, (identity, tracker, kills, rule) =>
                        rule.Copy(tracker.Get(identity, 2)), 0));
                // These three placement rules rely on PositionOf, where 1 is the last actor left
                // standing.
                rules.Add(new Rule(7,
                    "Survive till 1-st place", 5, (identity, tracker, kills, rule) =>
                        rule.Copy(kills.PositionOf(identity) == 1 ? 1 : 0)));
                rules.Add(new Rule(8,
                    "Survive till 2-nd place", 3, (identity, tracker, kills, rule) =>
                        rule.Copy(kills.PositionOf(identity) == 2 ? 1 : 0)));
                rules.Add(new Rule(9,
                    "Survive till 3-rd place", 2, (identity, tracker, kills, rule) =>
                        rule.Copy(kills.PositionOf(identity) == 3 ? 1 : 0)));
                return rules;
            }
        }
    }
}
