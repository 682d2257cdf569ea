/*
 * Holds game-wide tuning values read from JSON: nickname change limits and cost, arena and
 * matchmaking timings and player caps, player token and code format, starting currencies, cards,
 * equipment and stats, per-rarity card power and a version string. Each property has a private
 * setter and a JsonProperty key, which Newtonsoft.Json uses to set it during deserialization, so
 * the object is read-only to other code once built. A key absent from the JSON leaves an int at 0
 * and an array, string or object at null, so callers reading the arrays must allow for null.
 */
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
    public class CommonSettingsDef : IJsonSerializable
    {
        /// <summary>
        /// The JSON keys mix camelCase and snake_case, and each must match the incoming document
        /// exactly; renaming a key here silently leaves that property at its default.
        /// </summary>
        [JsonProperty("freeNicknameChangesCount")]
        public int FreeNicknameChangesCount { get; private set; }

        [JsonProperty("costForChangeNickname")]
        public int CostForChangeNickname { get; private set; }

        [JsonProperty("arena_max_players")]
        public int ArenaMaxPlayers { get; private set; }

        [JsonProperty("arena_start_time_sec")]
        public int ArenaStartTimeSec { get; private set; }

        [JsonProperty("arena_expiry_sec")]
        public int ArenaExpirySec { get; private set; }

        /// <summary>
        /// The C# name drops the mm part of the key, but the value is read only from
        /// arena_mm_wait_sec.
        /// </summary>
        [JsonProperty("arena_mm_wait_sec")]
        public int ArenaWaitSec { get; private set; }

        [JsonProperty("shop_token_set_renew_sec")]
        public int ShopTokenSetRenewSec { get; private set; }

        [JsonProperty("medkit_item_id")]
        public string MedkitItemId { get; private set; }

        [JsonProperty("player_token_len")]
        public int PlayerTokenLen { get; private set; }

        [JsonProperty("player_code_len")]
        public int PlayerCodeLen { get; private set; }

        [JsonProperty("player_code_alphabet")]
        public string PlayerCodeAlphabet { get; private set; }

        [JsonProperty("player_slots_limit")]
        public int PlayerSlotsLimit { get; private set; }

        /// <summary>
        /// Its length is whatever the JSON array holds; no other property in this class constrains
        /// it.
        /// </summary>
        [JsonProperty("player_points_per_place")]
        public int[] PlayerPointsPerPlace { get; private set; }

        [JsonProperty("player_spawn_box_points")]
        public int PlayerSpawnBoxPoints { get; private set; }

        [JsonProperty("player_max_points")]
        public int PlayerMaxPoints { get; private set; }

        [JsonProperty("player_default_soft")]
        public int PlayerDefaultSoft { get; private set; }

        [JsonProperty("player_default_hard")]
        public int PlayerDefaultHard { get; private set; }

        [JsonProperty("player_default_cards")]
        public BlueprintDef[] PlayerDefaultCards { get; private set; }

        [JsonProperty("player_default_equipments")]
        public PlayerEquipmentDef[] PlayerDefaultEquipments { get; private set; }

        /// <summary>
        /// The type is fully qualified because inside this namespace a bare Settings prefix would
        /// resolve to ObvaRix.Mars.Models.Meta.RequestModels.Settings, not
        /// ObvaRix.Mars.Models.Settings.
        /// </summary>
        [JsonProperty("player_default_settings")]
        public ObvaRix.Mars.Models.Settings.PlayerPreferencesDef PlayerDefaultSettings { get; private set; }

        [JsonProperty("player_default_points")]
        public int PlayerDefaultPoints { get; private set; }

        [JsonProperty("player_default_power")]
        public int PlayerDefaultPower { get; private set; }

        [JsonProperty("player_default_xp")]
        public int PlayerDefaultXp { get; private set; }

        [JsonProperty("version")]
        public string Version { get; private set; }

        [JsonProperty("player_default_blueprints")]
        public PlayerEquipmentDef[] PlayerDefaultBlueprints { get; private set; }

        [JsonProperty("common_card_power")]
        public int CommonCardPower { get; private set; }

        [JsonProperty("uncommon_card_power")]
        public int UncommonCardPower { get; private set; }

        [JsonProperty("rare_card_power")]
        public int RareCardPower { get; private set; }

        /// <summary>
        /// These camelCase keys are separate from the arena_* keys above and are read
        /// independently, so the two sets can hold different values.
        /// </summary>
        [JsonProperty("waitTime")]
        public int WaitTime { get; private set; }

        [JsonProperty("startTime")]
        public int StartTime { get; private set; }

        [JsonProperty("searchTime")]
        public int SearchTime { get; private set; }

        [JsonProperty("maxPlayers")]
        public int MaxPlayers { get; private set; }

        [JsonProperty("minPlayers")]
        public int MinPlayers { get; private set; }

        [JsonProperty("adSkipTime")]
        public int AdSkipTime { get; private set; }
    }
}
