/*
 * Holds one item definition read from JSON: identity and level, kind and subkind, stack and
 * consume data, and combat, accuracy, explosive and audio-visual tuning. Most setters are private,
 * so once Json.NET fills them other code can only read them. Id, Level, Kind, Subkind, Armor,
 * Health, Resource1 and Resource2 are public so that AsItemDef can build an instance in code.
 * Absent JSON keys leave their property at 0, 0f or null. Db resolves items to these definitions
 * by Id and links them to formulas through RootId.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.Settings
{
    /// <summary>
    /// This defines all item properties (except instance unique parameters like id etc.).
    /// And describes how the item instance behaves in the game logic.
    /// This definition is sent by world server to the client.
    /// The server part and the client part should be synced.
    /// Client informs Director component of Inventory when the item status changes,
    /// the game play.
    /// </summary>
    public class ItemDef : IJsonSerializable
    {
        /// <summary>
        /// These are string ids, so any match against Id is exact text equality: "01100" would not
        /// equal MeleeDefId.
        /// </summary>
        public const string MeleeDefId = "1100";
        public const string MedkitDefId = "2000";

        /// <summary>
        /// The root of a formula slot left empty (LocalSettings.EmptyFormulaId).
        /// </summary>
        public const string EmptyWeapon = "#";

        /// <summary>
        /// Text expected in Kind ("type" in JSON), and below, in Subkind ("subtype"); nothing in
        /// this class checks incoming values against them.
        /// </summary>
        public const string TypeWeapon = "weapon";
        public const string TypeConsumable = "consumable";
        public const string TypeEquipable = "equipable";
        public const string TypeThrowable = "throwable";
        public const string TypeTrap = "trap";
        /// <summary>
        /// Same text as SubtypeResources.
        /// </summary>
        public const string TypeResources = "resources";
        public const string TypeAmmo = "ammo";

        /// <summary>
        /// Weapon variants expected in Subkind; "sniper-rifle" and "machine-gun" use hyphens, so
        /// any match must keep them.
        /// </summary>
        public const string SubtypeMelee = "melee";
        public const string SubtypeAutofire = "autofire";
        public const string SubtypeBurstfire = "burstfire";
        public const string SubtypeSniperRifle = "sniper-rifle";
        public const string SubtypeShotgun = "shotgun";
        public const string SubtypeMachineGun = "machine-gun";
        public const string SubtypePistol = "pistol";
        public const string SubtypeAsm = "asm";
        public const string SubtypeSmg = "smg";

        // Resources are stored in player state, generated dynamically, and are never
        // placed into map, have no static defs but still have prefabs
        public const string SubtypeResources = "resources";
        public const string SubtypeAmmo = "ammo";
        public const string SubtypeDrop = "drop";

        /// <summary>
        /// LevelDefault (-1) is the level AsItemDef assigns to definitions built from dynamic
        /// items, below LevelFrame and LevelInitial.
        /// </summary>
        public const int LevelDefault = -1;
        public const int LevelFrame = 0;
        public const int LevelInitial = 1;

        /// <summary>
        /// Public parameterless constructor, used by AsItemDef's object initializer and by
        /// Json.NET.
        /// </summary>
        [UsedImplicitly]
        public ItemDef() {}
        
        /// <summary>
        /// Db compares this with HiveItem.ItemDefId and with the output id parsed from an assemble
        /// id. Definitions built from dynamic items have an empty Id, so they match only each
        /// other.
        /// </summary>
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("level")]
        public int Level { get; set; }

        /// <summary>
        /// Db.FindFormula finds a formula by comparing FormulaDef.RootItemDefId with this value, so
        /// every definition that shares a RootId maps to the same FormulaDef.
        /// </summary>
        [JsonProperty("root_id")]
        public string RootId { get; private set; }

        /// <summary>
        /// Configured value read from JSON; Db.CurrentItemStackSize computes a current count
        /// separately, by matching Ids in an inventory.
        /// </summary>
        [JsonProperty("stack_size")]
        public int StackSize { get; private set; }

        /// <summary>
        /// AsItemDef sets this from DynamicItemDef.Kind when the definition is built at runtime;
        /// otherwise it comes from the JSON "type" key.
        /// </summary>
        [JsonProperty("type")]
        public string Kind { get; set; }

        [JsonProperty("subtype")]
        public string Subkind { get; set; }

        /// <summary>
        /// Int ids, the same type as EffectDef.Id and as the entries of ProcDef.Effects.
        /// </summary>
        [JsonProperty("effects")]
        public int[] Effects { get; private set; }

        [JsonProperty("consume_time")]
        public float ConsumeTime { get; private set; }

        [JsonProperty("doll_slot")]
        public string DollSlot { get; private set; }
        
        /// <summary>
        /// Armor, Health, Resource1 and Resource2 have public setters because AsItemDef copies them
        /// from a DynamicItemDef.
        /// </summary>
        [JsonProperty("armor")]
        public int Armor { get; set; }
        
        [JsonProperty("health")]
        public int Health { get; set; }

        [JsonProperty("damage_mitigation")]
        public float DamageMitigation { get; private set; }

        [JsonProperty("damage_multiplier")]
        public float DamageMultiplier { get; private set; }

        [JsonProperty("fire_arc_degrees")]
        public float FireArcDegrees { get; private set; }

        /// <summary>
        /// StartClip and MaxClip are separate JSON values; Db.Assemble computes an assembled item's
        /// clip from the frame item and the formula.
        /// </summary>
        [JsonProperty("start_clip")]
        public int StartClip { get; private set; }

        [JsonProperty("max_clip")]
        public int MaxClip { get; private set; }

        /// <summary>
        /// The definition of what the weapon fires; null when the JSON has none.
        /// </summary>
        [JsonProperty("projectile_def_id")]
        public string ProjectileDefId { get; private set; }

        [JsonProperty("projectiles_count")]
        public int ProjectilesCount { get; private set; }

        [JsonProperty("fire_distance")]
        public float FireDistance { get; private set; }

        [JsonProperty("arming_time")]
        public float ArmingTime { get; private set; }

        [JsonProperty("attack_delay")]
        public float AttackDelay { get; private set; }

        [JsonProperty("fire_noise_level")]
        public float FireNoiseLevel { get; private set; }

        [JsonProperty("critical_hit_rate")]
        public float CriticalHitRate { get; private set; }

        [JsonProperty("critical_hit_factor_rate")]
        public float CriticalHitFactorRate { get; private set; }

        [JsonProperty("damage_reduction_rate")]
        public float DamageReductionRate { get; private set; }

        [JsonProperty("efficient_firing_distance")]
        public float EfficientFiringDistance { get; private set; }

        [JsonProperty("accuracy_var")]
        public float AccuracyVar { get; private set; }

        [JsonProperty("accuracy_scale")]
        public float AccuracyScale { get; private set; }

        [JsonProperty("accuracy_min")]
        public float AccuracyMin { get; private set; }

        [JsonProperty("accuracy_min_adjust_rate")]
        public float AccuracyMinAdjustRate { get; private set; }

        [JsonProperty("accuracy_refresh_rate")]
        public float AccuracyRefreshRate { get; private set; }

        [JsonProperty("accuracy_reverse")]
        public int AccuracyReverse { get; private set; }

        [JsonProperty("burst_count")]
        public int BurstCount { get; private set; }

        [JsonProperty("burst_attack_delay")]
        public float BurstAttackDelay { get; private set; }

        [JsonProperty("weapon_recoil")]
        public float WeaponRecoil { get; private set; }

        [JsonProperty("weapon_sights_shift")]
        public int WeaponSightsShift { get; private set; }

        [JsonProperty("box_ammo_append")]
        public int BoxAmmoAppend { get; private set; }

        [JsonProperty("blast_radius")]
        public float BlastRadius { get; private set; }

        [JsonProperty("trigger_radius")]
        public float TriggerRadius { get; private set; }

        [JsonProperty("detect_radius")]
        public float DetectRadius { get; private set; }

        [JsonProperty("detonation_delay")]
        public float DetonationDelay { get; private set; }

        [JsonProperty("setup_delay")]
        public float SetupDelay { get; private set; }

        [JsonProperty("targeting_cone_offset")]
        public float TargetingConeOffset { get; private set; }
        
        [JsonProperty("resource_1")]
        public int Resource1 { get; set; }

        [JsonProperty("resource_2")]
        public int Resource2 { get; set; }

        [JsonProperty("audio_clip")]
        public string AudioClip { get; private set; }
        
        [JsonProperty("animation_key")]
        public int AnimationKey { get; private set; }

        [JsonProperty("speed_reduction_rate")]
        public float SpeedReductionRate { get; private set; }

        [JsonProperty("camera_elevation")]
        public float CameraElevation { get; private set; }
        
        [JsonProperty("shotgun_efficient_distance")]
        public float ShotgunEfficientDistance { get; private set; }
        
        [JsonProperty("shotgun_minimum_efficency")]
        // % of ShotgunEfficientDistance: the point of max falloff (efficiency)
        public float ShotgunMinimumEfficency { get; private set; }

        [JsonProperty("charge_time")]
        public float ChargeTime { get; private set; }
        
        [JsonProperty("muzzle_flash_intensity")]
        public float MuzzleFlashIntensity { get; private set; }

        /// <summary>
        /// Text for logs; a null field prints as nothing after its label, for example "ItemDef(id:
        /// 7 root_id:  type: ...)".
        /// </summary>
        public override string ToString()
        {
            return $"ItemDef(id: {Id} root_id: {RootId} type: {Kind} subtype: {Subkind})";
        }
    }
}
