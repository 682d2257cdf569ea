/*
 * Requests the start of one arena as an authorized GET, putting the arena id into the path and a
 * dummy count into the query, and emits a Hive.
 */
using System.Collections.Generic;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Net.Http.Attributes;

namespace ObvaRix.Mars.Net.Http.Requests.Arena
{
    [Path("/v1/arena/{id}/start")]
    [Emits(typeof(Hive))]
    public class GetArenaStartRequest : BaseAuthorizedRequest
    {
        private readonly string arenaId;
        private readonly int dummiesCount;

        public GetArenaStartRequest(string arenaId, int dummiesCount = 0)
        {
            this.arenaId = arenaId;
            this.dummiesCount = dummiesCount;
        }

        protected override string Method
        {
            get { return "GET"; }
        }

        protected override Dictionary<string, string> PathVariables
        {
            get
            {
                var variables = new Dictionary<string, string>();
                // The "id" key matches the {id} placeholder in the Path attribute.
                variables.Add("id", arenaId);
                return variables;
            }
        }

        protected override Dictionary<string, string> QueryVariables
        {
            get
            {
                var variables = new Dictionary<string, string>();
                // Unlike the match request's filters, dummies_count is always sent, so the default
                // gives dummies_count=0.
                variables.Add("dummies_count", dummiesCount.ToString());
                return variables;
            }
        }
    }
}
