/*
 * Fetches settings for one match mode via GetHttpRequest, reading the reply as SettingsDef.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Net.Http.Attributes;
using ObvaRix.Mars.Scenes.Menu.Matching;

namespace ObvaRix.Mars.Net.Http.Requests.Settings
{
    [Path("/settings")]
    [Emits(typeof(SettingsDef))]
    public class GetSettingsRequest :  GetHttpRequest
    {
        private readonly MatchMode mode;

        public GetSettingsRequest(MatchMode matchMode)
        {
            mode = matchMode;
        }

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                // A fresh dictionary is built on every read with the single key mode, set from the
                // result of the mode's GetName.
                var map = new Dictionary<string, string>();
                map.Add("mode", mode.GetName());
                return map;
            }
        }
    }
}
