/*
 * Fetches quest data as an authorized GET that takes no parameters and reads the reply as
 * QuestsDataDef.
 */
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Quests
{
    [Path("/quest")]
    [Emits(typeof(QuestsDataDef))]
    public class GetQuestsRequest : BaseAuthorizedRequest
    {

        public GetQuestsRequest()
        {
        }

        protected override string Method
        {
            get { return "GET"; }
        }
    }
}
