/*
 * Holds an actor's stats read from JSON: health, armor and max armor, speed and the rates for
 * moving, sprinting, aiming and crouching, inventory size, and footprint delay and noise. The
 * private constructor and private setters leave filling to Json.NET, so other code can only read
 * them. Keys absent from the JSON stay 0 or 0f. Db.FindActorDef hands out one of these,
 * SettingsDef.DefaultActorDef.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    public class ActorDef : IJsonSerializable
    {
        private ActorDef() { }

        [JsonProperty("id")]
        public int Id { get; private set; }

        [JsonProperty("health")]
        public int Health { get; private set; }

        [JsonProperty("armor")]
        public int Armor { get; private set; }

        [JsonProperty("max_armor")]
        public int MaxArmor { get; private set; }

        [JsonProperty("speed")]
        public float Speed { get; private set; }
        
        [JsonProperty("inventory_size")]
        public int InventorySize { get; private set; }
        
        [JsonProperty("footprints_delay")]
        public float FootprintsDelay { get; private set; }
        
        [JsonProperty("footprints_noise")]
        public float FootprintsNoise { get; private set; }
        
        [JsonProperty("move_speed_rate")]
        public float MoveSpeedRate { get; private set; }

        [JsonProperty("sprint_speed_rate")]
        public float SprintSpeedRate { get; private set; }
        
        [JsonProperty("aim_speed_rate")]
        public float AimSpeedRate { get; private set; }

        [JsonProperty("crouch_speed_rate")]
        public float CrouchSpeedRate { get; private set; }
    }
}
