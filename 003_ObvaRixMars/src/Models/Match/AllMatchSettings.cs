/*
 * Holds match settings for solo and duo play; GetSettings returns Solo for MatchMode.Solo and Duo
 * for every other mode.
 */
using ObvaRix.Mars.Scenes.Menu.Matching;

namespace ObvaRix.Mars.Models.Match
{
    public class AllMatchSettings
    {
        public AllMatchSettings()
        {
        }

        public MatchSettingsDef Solo { get; set; }
        public MatchSettingsDef Duo { get; set; }

        public MatchSettingsDef GetSettings(MatchMode mode)
        {
            return mode == MatchMode.Solo ? Solo : Duo;
        }
    }
}
