/*
 * Fetches the player's reward as an authorized GET with no path or query values, reading the reply
 * as QuestRevard.
 */
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Quests
{
    [Path("/player/reward")]
    [Emits(typeof(QuestRevard))]
    public  class GetQuestRevard : BaseAuthorizedRequest
    {

        public GetQuestRevard()
        {	
        }

        protected override string Method
        {
            get { return "GET"; }
        }
    }
}
