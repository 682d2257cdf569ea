/*
 * Actor settings read from JSON; Db.FetchActorFormulas turns their ordered slot tokens into
 * formulas.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.World.Hive
{
    public class LocalSettings : IJsonSerializable
    {
        public const string EmptyFormulaId = "#";

        [JsonProperty("slot_tokens")]
        public List<string> RootFormulaIds { get; private set; }
    }
}
