/*
 * Describes an authorized GET on /match/settings that sends the chosen MatchMode by its GetName()
 * string as the mode query parameter, and declares MatchSettingsDef as the response.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Match
{
    [Path("/match/settings"), Emits(typeof(MatchSettingsDef))]
    public class GetMatchSettings : BaseAuthorizedRequest
    {
        readonly MatchMode mode;
        
        public GetMatchSettings(MatchMode matchMode)
        {
            mode = matchMode;
        }

        protected override string Method => "GET";

        /// <summary>
        /// Rebuilt on each read, so GetName() is called every time the query is built.
        /// </summary>
        protected override Dictionary<string, string> QueryVariables => new Dictionary<string, string>
        {
            {"mode", mode.GetName()},
        };
    }
}
