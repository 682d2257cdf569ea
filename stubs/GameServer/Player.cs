// Part of the stand-in game server: one player's data (the client's PlayerMetaDataDef JSON) and the plain effects on it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using static GameServer.Store;

namespace GameServer
{
    public class Player
    {
        private readonly Store store;
        public readonly JsonObject Data;
        public string Token;
        public string DeviceId;
        public readonly DateTime CreatedAt = DateTime.UtcNow;
        /// <summary>Box id to the time it opens, for the boxes being unlocked.</summary>
        public readonly Dictionary<string, DateTime> UnlockAt = new Dictionary<string, DateTime>();
        public int GiftIndex;
        public DateTime NextGiftAt;
        public JsonObject Twist;
        public int QuestIndex;
        public long QuestProgress;
        public readonly List<JsonNode> QuestRewards = new List<JsonNode>();
        public readonly HashSet<string> Friends = new HashSet<string>();
        public readonly Dictionary<string, int> OffersBought = new Dictionary<string, int>();
        public long WeekRatingPoints;
        public int Week;

        public Player(Store store, JsonObject data)
        {
            this.store = store;
            Data = data;
        }

        public string Id => (string)Data["id"];
        public JsonArray Cards => Data["cards"].AsArray();
        public JsonArray Boxes => Data["boxes"].AsArray();

        /// <summary>
        /// A copy of the data to send, with the boxes' time left brought up to now.
        /// </summary>
        public JsonObject Json()
        {
            foreach (var box in Objects(Boxes))
            {
                if (UnlockAt.TryGetValue((string)box["id"], out var at))
                    box["timeLeft"] = Math.Max(0, (long)(at - DateTime.UtcNow).TotalMilliseconds);
            }
            return Data.DeepClone().AsObject();
        }

        public void Spend(string currency, long cost)
        {
            if (L(Data[currency]) < cost)
                throw Fail.Invalid("NOT_ENOUGH_CURRENCY", "not enough " + currency);
            Add(Data, currency, -cost);
        }

        public JsonObject Card(string id) => Objects(Cards).FirstOrDefault(x => (string)x["id"] == id);

        /// <summary>
        /// Adds cards of the weapon that holds itemId: to the player's card of that weapon, or as a
        /// new card of its first level. Gives the loot entry {id, count}.
        /// </summary>
        public JsonObject AddCards(string itemId, long count)
        {
            var token = store.TokenOf(itemId) ?? throw Fail.NotFound("card " + itemId);
            var items = token["items"].AsArray().Select(x => (string)x).ToList();
            var card = Objects(Cards).FirstOrDefault(x => items.Contains((string)x["id"]));
            if (card == null)
                Cards.Add(card = new JsonObject { ["id"] = (string)token["id"], ["count"] = 0 });
            Add(card, "count", count);
            return new JsonObject { ["id"] = (string)card["id"], ["count"] = count };
        }

        public void AddMedkits(long count)
        {
            var medkitId = (string)store.Common["medkit_item_id"];
            var equipments = Data["equipments"].AsArray();
            var medkit = Objects(equipments).FirstOrDefault(x => (string)x["item_id"] == medkitId);
            if (medkit == null)
                equipments.Add(medkit = new JsonObject { ["id"] = "medkit", ["count"] = 0, ["item_id"] = medkitId, ["frame_id"] = "-1", ["level"] = 1 });
            Add(medkit, "count", count);
        }

        /// <summary>
        /// Soft between the bounds and the given number of cards (the guaranteed ones first), among
        /// the weapons open at the player's power level. Gives the LootDef {soft, cards}.
        /// </summary>
        public JsonObject Loot(long minSoft, long maxSoft, long cards, long uncommon = 0, long rare = 0)
        {
            var soft = Random.Shared.NextInt64(minSoft, maxSoft + 1);
            Add(Data, "soft", soft);
            var loot = new JsonObject { ["soft"] = soft, ["cards"] = new JsonArray() };
            var rarities = Enumerable.Repeat("rare", (int)rare).Concat(Enumerable.Repeat("uncommon", (int)uncommon))
                .Concat(Enumerable.Repeat((string)null, (int)Math.Max(0, cards - rare - uncommon)));
            foreach (var rarity in rarities)
            {
                var open = store.Tokens(L(Data["powerLevel"]), rarity);
                if (open.Count > 0)
                    Merge(loot, new JsonObject { ["cards"] = new JsonArray(AddCards((string)open[Random.Shared.Next(open.Count)]["id"], 1)) });
            }
            Recount();
            return loot;
        }

        public JsonObject OpenBox(string type)
        {
            var settings = store.BoxSettings(type);
            return Loot(L(settings["min_soft"]), L(settings["max_soft"]), L(settings["cards"]));
        }

        /// <summary>
        /// Puts a locked box into the first free slot; with every slot taken the box is lost (false).
        /// </summary>
        public bool AddBox(string type)
        {
            store.BoxSettings(type);
            var free = Enumerable.Range(0, (int)L(store.Common["player_slots_limit"]))
                .Where(i => Objects(Boxes).All(b => L(b["position"]) != i)).DefaultIfEmpty(-1).First();
            if (free >= 0)
                Boxes.Add(new JsonObject { ["id"] = Guid.NewGuid().ToString("N"), ["position"] = free, ["type"] = type });
            return free >= 0;
        }

        /// <summary>
        /// Adds victory points up to the configured maximum; gives the points added.
        /// </summary>
        public long AddPoints(long points)
        {
            var before = L(Data["points"]);
            Data["points"] = Math.Min(before + points, L(store.Common["player_max_points"]));
            Data["receivedPoints"] = L(Data["points"]) - before;
            return L(Data["points"]) - before;
        }

        public static void Merge(JsonObject into, JsonObject loot)
        {
            Add(into, "soft", L(loot["soft"]));
            foreach (var card in Objects(loot["cards"]))
                into["cards"].AsArray().Add(card.DeepClone());
        }

        /// <summary>
        /// Grants one reward item {name, count, type} of a gift, quest or offer: currency, medkits
        /// ("aidKit"), a box into a slot ("chest" of the box type), or a box opened at once (an offer
        /// item named by its box key) whose loot goes into the given loot.
        /// </summary>
        public void Grant(JsonNode item, JsonObject loot = null)
        {
            var name = (string)item["name"];
            var count = Math.Max(1, L(item["count"]));
            switch (name)
            {
                case "soft":
                case "hard":
                    Add(Data, name, count);
                    break;
                case "aidKit":
                    AddMedkits(count);
                    break;
                case "chest":
                    AddBox((string)item["type"]);
                    break;
                case "wheel":
                    break;
                default:
                    for (var i = 0; i < count; i++)
                        Merge(loot, OpenBox(name));
                    break;
            }
        }

        /// <summary>
        /// Power from the cards (each collected card gives its rarity's points, each level its power
        /// step), then the power level, the level by experience (paying each reached level's
        /// reward) and its health.
        /// </summary>
        public void Recount()
        {
            long power = 0;
            foreach (var card in Objects(Cards))
            {
                var item = store.Item((string)card["id"]);
                var token = store.TokenOf((string)card["id"]);
                if (item == null || token == null)
                    continue;
                var rarity = store.RarityOf(token);
                var collected = L(card["count"]);
                for (var level = 1; level <= L(item["level"]); level++)
                {
                    power += store.Step(rarity, "power", level);
                    if (level > 1)
                        collected += store.Step(rarity, "cards", level);
                }
                power += collected * L(store.Common[rarity + "_card_power"]);
            }
            Data["power"] = power;
            var levels = Objects(store.Config["powerLevels"]).ToList();
            Data["powerLevel"] = levels.Where(x => L(x["min_power_points"]) <= power).Max(x => L(x["level_id"]));
            var old = L(Data["level"]);
            var reached = levels.Where(x => L(x["min_xp"]) <= L(Data["xp"])).ToList();
            foreach (var level in reached.Where(x => L(x["level_id"]) > old))
            {
                Add(Data, "soft", L(level["reward_soft"]));
                Add(Data, "hard", L(level["reward_hard"]));
                AddMedkits(L(level["reward_medkit"]));
            }
            Data["level"] = reached.Max(x => L(x["level_id"]));
            Data["health"] = L(reached.Last()["health"]);
        }

        /// <summary>
        /// A finished match: one more game, and quest progress (a done quest leaves its reward to
        /// claim and the next quest starts).
        /// </summary>
        public void FinishedMatch()
        {
            Add(Data, "gameCount", 1);
            var quests = store.Quests;
            var quest = quests[QuestIndex % quests.Count];
            if (++QuestProgress >= L(quest["count"]))
            {
                QuestRewards.Add(quest["reward"].DeepClone());
                QuestIndex++;
                QuestProgress = 0;
            }
        }

        private static int CurrentWeek => (int)(DateTime.UtcNow - DateTime.UnixEpoch).TotalDays / 7;

        /// <summary>The rating points won this week.</summary>
        public long WeekPoints => Week == CurrentWeek ? WeekRatingPoints : 0;

        public void AddRating(long points)
        {
            WeekRatingPoints = WeekPoints + points;
            Week = CurrentWeek;
            Add(Data, "ratingPoints", points);
        }
    }
}
