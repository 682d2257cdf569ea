/*
 * Two authorized GET requests read leaderboard data: one reads a page of players as
 * LeaderboardPlayersDef, the other the caller's position as PlayerPositionDef. Both start from the
 * base query, or a new dictionary if that is null. They add the optional path, period and
 * byCountry parameters only when set, and the page request also always sends limit and from.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Players.Leaderboard
{
    [Path("/leaderboard")]
    [Emits(typeof(LeaderboardPlayersDef))]
    public class GetLeaderboardPlayer : BaseAuthorizedRequest
    {
        private const string ParametrKey = "path";
        private const string LimitKey = "limit";
        private const string FromKey = "from";
        private const string PeriodKey = "period";
        private const string CountryKey = "byCountry";

        private readonly string parametr;
        private readonly int limit;
        private readonly int from;
        private readonly long period;
        private readonly bool country;

        /// <summary>
        /// A null period is stored as 0, which the query then omits, so null and 0 behave alike.
        /// </summary>
        public GetLeaderboardPlayer(int limit, int from, bool country = false, long? period = null, string parametr = null)
        {
            this.parametr = parametr;
            this.limit = limit;
            this.from = from;
            this.period = period ?? 0;
            this.country = country;
        }

        protected override string Method
        {
            get { return "GET"; }
        }

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                // Dictionary.Add throws on a duplicate key, so the base query must not already
                // hold any of the keys added here.
                var variables = base.QueryVariables ?? new Dictionary<string, string>();
                variables.Add(LimitKey, limit.ToString());
                variables.Add(FromKey, from.ToString());
                if (!string.IsNullOrEmpty(parametr))
                {
                    variables.Add(ParametrKey, parametr);
                }
                if (period != 0)
                {
                    variables.Add(PeriodKey, period.ToString());
                }
                if (country)
                {
                    // byCountry is only sent when true, and bool.ToString gives "True", so the
                    // value sent is always "true". For example limit 20, from 40 and country true
                    // give limit=20, from=40, byCountry=true.
                    variables.Add(CountryKey, country.ToString().ToLower());
                }
                return variables;
            }
        }
    }

    [Path("/leaderboard/position")]
    [Emits(typeof(PlayerPositionDef))]
    public class GetLeaderboardPosition : BaseAuthorizedRequest
    {
        private const string ParametrKey = "path";
        private const string PeriodKey = "period";
        private const string CountryKey = "byCountry";

        private readonly string parametr;
        private readonly long period;
        private readonly bool country;

        /// <summary>
        /// Takes the same optional parameters as the page request but has no limit or from, and a
        /// null period again becomes 0 and is left out.
        /// </summary>
        public GetLeaderboardPosition(bool country = false, long? period = null, string parametr = null)
        {
            this.parametr = parametr;
            this.period = period ?? 0;
            this.country = country;
        }

        protected override string Method
        {
            get { return "GET"; }
        }

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                var variables = base.QueryVariables ?? new Dictionary<string, string>();
                if (!string.IsNullOrEmpty(parametr))
                {
                    variables.Add(ParametrKey, parametr);
                }
                if (period != 0)
                {
                    variables.Add(PeriodKey, period.ToString());
                }
                if (country)
                {
                    variables.Add(CountryKey, country.ToString().ToLower());
                }
                return variables;
            }
        }
    }

}
