/*
 * Holds one equipment entry from the player JSON and converts it into engine crafting records.
 * InternalRootFormula copies the id, frame, item, resource, timing, clip and count fields into a
 * RootFormula. InternalFormula builds a Formula from the same fields and sets its output item to
 * the input item. Both return null when the entry has neither a frame id nor an item id. Every
 * read allocates a new object, so edits to a returned formula never reach this entry.
 * PlayerEquipmentsDef is a plain list of these entries, for a JSON array.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
	public class PlayerEquipmentDef : IJsonSerializable
    {
        /// <summary>
        /// Tells JetBrains code analysis that the private constructor is used through reflection.
        /// </summary>
        [UsedImplicitly]
		private PlayerEquipmentDef() { }
        
        [JsonProperty("id")]
        public string Id { get; private set; }
        
        [JsonProperty("count")]
        public int Count { get; private set; }

        [JsonProperty("frame_id")]
        private string FrameDefId { get; set; }

        [JsonProperty("item_id")]
        private string ItemDefId { get; set; }

        [JsonProperty("level")]
        private int Level { get; set; }

        [JsonProperty("resource_1")]
        private int Resource1 { get; set; }

        [JsonProperty("resource_2")]
        private int Resource2 { get; set; }

        [JsonProperty("assembles_after")]
        private float AssemblesAfter { get; set; }

        [JsonProperty("clip_size")]
        private int ClipSize { get; set; }

        public RootFormula InternalRootFormula
        {
            get
            {
                // Null only when both ids are null or empty; either one alone is enough, and the
                // other is copied as it is.
                if (string.IsNullOrEmpty(this.FrameDefId) && string.IsNullOrEmpty(this.ItemDefId))
                {
                    return null;
                }

                var rootFormula = new RootFormula
                {
                    Id = this.Id,
                    FrameDefId = this.FrameDefId,
                    RootItemDefId = this.ItemDefId,
                    Resource1 = this.Resource1,
                    Resource2 = this.Resource2,
                    AssemblesAfter = this.AssemblesAfter,
                    ClipSize = this.ClipSize,
                    Count = this.Count
                };

                return rootFormula;
            }
        }

        public Formula InternalFormula
        {
            get 
            {
                // Used only for its null result, which is the same both-ids-empty test; the
                // Formula below is built again from the fields.
                var formula = this.InternalRootFormula;

                if (formula != null)
                {
                    var retValue = new Formula
                    {
                        Id = this.Id,
                        FrameDefId = this.FrameDefId,
                        RootItemDefId = this.ItemDefId,
                        Resource1 = this.Resource1,
                        Resource2 = this.Resource2,
                        AssemblesAfter = this.AssemblesAfter,
                        ClipSize = this.ClipSize,
                        Count = this.Count,
                        OutputItemDefId = this.ItemDefId
                    };
                
                    return retValue;
                }

                return null;
            }
        }
    }

    /// <summary>
    /// A list type that lets a JSON array of equipment entries deserialize into a named collection.
    /// </summary>
    public class PlayerEquipmentsDef : System.Collections.Generic.List<PlayerEquipmentDef>, IJsonSerializable
    {
    }
}
