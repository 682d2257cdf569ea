using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.World.Hive;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    /// <summary>
    /// The game's definitions as the meta server hands them out.
    /// </summary>
    public class SettingsDef : IJsonSerializable
    {
        [UsedImplicitly]
        private SettingsDef()
        {
        }

        [JsonProperty("items")]
        public ItemDef[] Items { get; private set; }

        [JsonProperty("formulas")]
        public FormulaDef[] Formulas { get; private set; }

        [JsonProperty("effects")]
        public EffectDef[] Effects { get; private set; }

        [JsonProperty("dynamic_rules")]
        public DynamicRules DynamicRules { get; private set; }

        [JsonProperty("default_actor_def")]
        public ActorDef DefaultActorDef { get; private set; }

        /// <summary>
        /// The melee item every actor carries: its id resolves to the melee definition
        /// (ItemDef.MeleeDefId) through Db.FindItemDef.
        /// </summary>
        [JsonIgnore]
        public Item DefaultMlee => new Item { Id = new AssembleIds(ItemDef.MeleeDefId, Db.MleeId).ToString() };

        [CanBeNull]
        public EffectDef FindEffect(int effectId)
        {
            return Effects?.FirstOrDefault(e => e.Id == effectId);
        }
    }
}
