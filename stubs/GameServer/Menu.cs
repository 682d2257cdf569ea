// Part of the stand-in game server: the menu's requests (nickname, card upgrade, shop, offers, skins, boxes, gifts, wheel, quests, match save).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static GameServer.Store;

namespace GameServer
{
    public static class Menu
    {
        public static void Map(WebApplication app)
        {
            MapPlayer(app);
            MapShop(app);
            MapBoxes(app);
            MapRewards(app);
        }

        private static void MapPlayer(WebApplication app)
        {
            // Free for the first changes, then paid in hard; a name of another player is refused.
            app.MapPut("/player/nickname", (HttpContext context, Store store) => store.Run(context, (player, body) =>
            {
                var nickname = ((string)JsonNode.Parse(body)?["nickname"] ?? string.Empty).Trim();
                if (nickname.Length < 3)
                    throw Fail.Invalid("INVALID_NICKNAME", "nickname is too short");
                if (nickname != (string)player.Data["nickname"])
                {
                    if (store.Players.Any(x => (string)x.Data["nickname"] == nickname))
                        throw new Fail(409, "ValidationError", "DUPLICATE_ERROR", "nickname is taken");
                    if (L(player.Data["nicknameChangeCount"]) >= L(store.Common["freeNicknameChangesCount"]))
                        player.Spend("hard", L(store.Common["costForChangeNickname"]));
                    player.Data["nickname"] = nickname;
                    Add(player.Data, "nicknameChangeCount", 1);
                }
                return store.Reply(player);
            }));

            // The card becomes the next level's item of its weapon, paying that level's cards and soft.
            app.MapGet("/player/card/{id}/upgrade", (string id, HttpContext context, Store store) => store.Run(context, player =>
            {
                var card = player.Card(id) ?? throw Fail.NotFound("card " + id);
                var item = store.Item(id);
                var level = L(item["level"]) + 1;
                var rarity = store.RarityOf(store.TokenOf(id));
                var next = Objects(store.Config["items"])
                    .FirstOrDefault(x => (string)x["root_id"] == (string)item["root_id"] && L(x["level"]) == level);
                var cards = store.Step(rarity, "cards", level);
                if (next == null || cards == 0)
                    throw Fail.Invalid("MAX_LEVEL", "the card is at its last level");
                if (L(card["count"]) < cards)
                    throw Fail.Invalid("NOT_ENOUGH_CARDS", "not enough cards");
                player.Spend("soft", store.Step(rarity, "soft", level));
                card["id"] = (string)next["id"];
                Add(card, "count", -cards);
                player.Recount();
                return store.Reply(player);
            }));

            // A finished match saved with its place: the victory points of that place.
            app.MapPut("/player/match/save", (HttpContext context, Store store) => store.Run(context, (player, body) =>
            {
                var place = (int)L(JsonNode.Parse(body)?["place"]);
                var perPlace = store.Common["player_points_per_place"].AsArray();
                var points = player.AddPoints(place >= 1 && place <= perPlace.Count ? L(perPlace[place - 1]) : 0);
                player.FinishedMatch();
                var reward = new JsonObject
                {
                    ["xp"] = 0, ["points"] = points, ["soft"] = 0, ["hard"] = 0, ["health"] = L(player.Data["health"]),
                    ["equipments"] = player.Data["equipments"].DeepClone()
                };
                return store.Reply(player, ("reward", reward));
            }));
        }

        private static void MapShop(WebApplication app)
        {
            app.MapPost("/shop/buy/{id}", (string id, HttpContext context, Store store) => store.Run(context, player =>
            {
                var product = Objects(store.Shop["items"]).FirstOrDefault(x => (string)x["id"] == id) ?? throw Fail.NotFound("product " + id);
                Pay(player, product);
                var count = L(product["count"]);
                JsonObject loot = null;
                switch ((string)product["type"])
                {
                    case "currency":
                        Add(player.Data, "soft", count);
                        break;
                    case "inapp":
                        Add(player.Data, "hard", count);
                        break;
                    case "consumable":
                        player.AddMedkits(count);
                        break;
                    case "token":
                        loot = new JsonObject { ["soft"] = 0, ["cards"] = new JsonArray(player.AddCards((string)product["item"], count)) };
                        player.Recount();
                        break;
                    case "chest":
                        loot = player.Loot(L(product["minSoftPerChest"]), L(product["maxSoftPerChest"]), L(product["plCardsPerChest"]),
                            L(product["guaranteedUncommon"]), L(product["guaranteedRare"]));
                        break;
                }
                return store.Reply(player, ("loot", loot));
            }));

            app.MapPost("/offer/{name}", (string name, HttpContext context, Store store) => store.Run(context, player =>
            {
                var offer = Objects(StartChain.Offers(store, player)).FirstOrDefault(x => (string)x["name"] == name)
                    ?? throw Fail.NotFound("offer " + name);
                Pay(player, offer);
                var loot = new JsonObject { ["soft"] = 0, ["cards"] = new JsonArray() };
                foreach (var item in offer["items"].AsArray())
                    player.Grant(item, loot);
                player.OffersBought[name] = player.OffersBought.GetValueOrDefault(name) + 1;
                return store.Reply(player, ("loot", loot));
            }));

            app.MapPost("/skin/buy/{name}", (string name, HttpContext context, Store store) => store.Run(context, player =>
            {
                var skin = Objects(player.Data["skins"]).FirstOrDefault(x => (string)x["name"] == name) ?? throw Fail.NotFound("skin " + name);
                if (!(bool)skin["canUse"])
                {
                    player.Spend("hard", L(skin["cost"]));
                    skin["canUse"] = true;
                }
                return store.Reply(player);
            }));
        }

        /// <summary>
        /// Hard prices are spent; a real-money price needs a store receipt, which the stand-in can't
        /// verify, so it is refused.
        /// </summary>
        private static void Pay(Player player, JsonObject product)
        {
            if ((string)product["currency"] == "real")
                throw new Fail(402, "PurchaseError", "RECEIPT_INVALID", "the store receipt can't be verified");
            player.Spend("hard", L(product["cost"]));
        }

        private static void MapBoxes(WebApplication app)
        {
            // The points buy the announced box into a free slot; the next box follows the loop of
            // the boxes that take time to open.
            app.MapGet("/box/spawn", (HttpContext context, Store store) => store.Run(context, player =>
            {
                var cost = L(store.Common["player_spawn_box_points"]);
                if (L(player.Data["points"]) < cost)
                    throw Fail.Invalid("NOT_ENOUGH_POINTS", "not enough points");
                if (!player.AddBox((string)player.Data["nextBoxType"]))
                    throw Fail.Invalid("NO_FREE_SLOT", "no free box slot");
                Add(player.Data, "points", -cost);
                Add(player.Data, "boxLoopNo", 1);
                var loop = Objects(store.Config["boxes"]).Where(x => L(x["time_to_open"]) > 0).Select(x => (string)x["chest_type"]).ToList();
                player.Data["nextBoxType"] = loop[(int)(L(player.Data["boxLoopNo"]) % loop.Count)];
                return store.Reply(player);
            }));

            app.MapGet("/box/{idx}/tap", (string idx, HttpContext context, Store store) => store.Run(context, player =>
            {
                var box = Box(player, idx);
                if (!player.UnlockAt.ContainsKey((string)box["id"]))
                    player.UnlockAt[(string)box["id"]] = DateTime.UtcNow.AddSeconds(L(store.BoxSettings((string)box["type"])["time_to_open"]));
                player.Data["lastBoxTappedAt"] = Millis(DateTime.UtcNow);
                return store.Reply(player);
            }));

            app.MapGet("/box/{idx}/open", (string idx, HttpContext context, Store store) => store.Run(context, player =>
            {
                var box = Box(player, idx);
                if (!player.UnlockAt.TryGetValue((string)box["id"], out var at) || at > DateTime.UtcNow)
                    throw Fail.Invalid("BOX_LOCKED", "the box is not open yet");
                player.Boxes.Remove(box);
                player.UnlockAt.Remove((string)box["id"]);
                return store.Reply(player, ("loot", player.OpenBox((string)box["type"])));
            }));

            app.MapGet("/box/{idx}/skip/cost", (string idx, HttpContext context, Store store) => store.Run(context, player =>
                store.Reply(player, ("cost", SkipCost(store, player, Box(player, idx))))));

            app.MapGet("/box/{idx}/skip/hard", (string idx, HttpContext context, Store store) => store.Run(context, player =>
            {
                var box = Box(player, idx);
                player.Spend("hard", SkipCost(store, player, box));
                player.UnlockAt[(string)box["id"]] = DateTime.UtcNow;
                return store.Reply(player);
            }));

            app.MapGet("/box/{idx}/skip/ad", (string idx, HttpContext context, Store store) => store.Run(context, player =>
            {
                var box = Box(player, idx);
                var settings = store.BoxSettings((string)box["type"]);
                var at = player.UnlockAt.TryGetValue((string)box["id"], out var started) ? started : DateTime.UtcNow.AddSeconds(L(settings["time_to_open"]));
                player.UnlockAt[(string)box["id"]] = at.AddSeconds(-L(settings["ad_watch_time_skip"]));
                return store.Reply(player);
            }));

            // After a rewarded ad: one more card of those the box gave (body: its LootDef).
            app.MapPost("/box/ad", (HttpContext context, Store store) => store.Run(context, (player, body) =>
            {
                var cards = JsonNode.Parse(body)?["cards"]?.AsArray();
                var open = store.Tokens(L(player.Data["powerLevel"]));
                var pick = cards?.Count > 0 ? (string)cards[Random.Shared.Next(cards.Count)]["id"] : (string)open[Random.Shared.Next(open.Count)]["id"];
                var loot = new JsonObject { ["soft"] = 0, ["cards"] = new JsonArray(player.AddCards(pick, 1)) };
                player.Recount();
                return store.Reply(player, ("loot", loot));
            }));
        }

        /// <summary>
        /// A box by its id or its slot position.
        /// </summary>
        private static JsonObject Box(Player player, string idx) =>
            Objects(player.Boxes).FirstOrDefault(x => (string)x["id"] == idx || L(x["position"]).ToString() == idx)
            ?? throw Fail.NotFound("box " + idx);

        private static long SkipCost(Store store, Player player, JsonObject box)
        {
            var left = player.UnlockAt.TryGetValue((string)box["id"], out var at)
                ? at - DateTime.UtcNow
                : TimeSpan.FromSeconds(L(store.BoxSettings((string)box["type"])["time_to_open"]));
            return (long)Math.Ceiling(Math.Max(0, left.TotalMinutes)) * L(store.Common["skip_hard_per_minute"]);
        }

        private static void MapRewards(WebApplication app)
        {
            app.MapGet("/gifts", (HttpContext context, Store store) => store.Run(context, player =>
            {
                var gifts = store.Gifts["gifts"].AsArray();
                var list = new JsonArray();
                for (var i = 0; i < gifts.Count; i++)
                {
                    list.Add(new JsonObject
                    {
                        ["gift"] = gifts[i].DeepClone(), ["isTaken"] = i < player.GiftIndex,
                        ["canTake"] = i == player.GiftIndex && player.NextGiftAt <= DateTime.UtcNow
                    });
                }
                var open = player.NextGiftAt > DateTime.UtcNow ? player.NextGiftAt : DateTime.UtcNow;
                return Json(new JsonObject
                {
                    ["gifts"] = list, ["openDate"] = Date(open), ["leftTime"] = (long)(open - DateTime.UtcNow).TotalMilliseconds,
                    ["wheel"] = store.Gifts["wheel"].DeepClone()
                });
            }));

            // Takes today's gift (a wheel gift gives nothing here: its prize came with the wheel).
            app.MapGet("/gifts/use", (HttpContext context, Store store) => store.Run(context, player =>
            {
                if (player.NextGiftAt > DateTime.UtcNow)
                    throw Fail.Invalid("GIFT_NOT_READY", "the next gift is not ready yet");
                var gifts = store.Gifts["gifts"].AsArray();
                var gift = gifts[player.GiftIndex].AsObject();
                foreach (var item in gift["items"].AsArray())
                    player.Grant(item);
                player.GiftIndex = (player.GiftIndex + 1) % gifts.Count;
                player.NextGiftAt = DateTime.UtcNow.AddMilliseconds(Day);
                var items = Objects(gift["items"]).ToList();
                var reward = new JsonObject
                {
                    ["chest"] = (string)items.FirstOrDefault(x => (string)x["name"] == "chest")?["type"],
                    ["hard"] = items.Where(x => (string)x["name"] == "hard").Sum(x => L(x["count"])),
                    ["soft"] = items.Where(x => (string)x["name"] == "soft").Sum(x => L(x["count"]))
                };
                return store.Reply(player, ("gift", gift.DeepClone()), ("reward", reward));
            }));

            // The wheel stops on an item drawn by its probability; the prize is paid by /reward.
            app.MapGet("/gifts/wheel/twist", (HttpContext context, Store store) => store.Run(context, player =>
            {
                var wheel = Objects(store.Gifts["wheel"]).ToList();
                var roll = Random.Shared.NextDouble() * wheel.Sum(Weight);
                player.Twist = wheel.SkipWhile(x => (roll -= Weight(x)) > 0).DefaultIfEmpty(wheel.Last()).First();
                return Json(new JsonObject { ["reward"] = WheelReward(player.Twist), ["item"] = player.Twist.DeepClone() });
            }));

            app.MapPost("/gifts/wheel/reward", (HttpContext context, Store store) => store.Run(context, player =>
            {
                var item = player.Twist ?? throw Fail.Invalid("NO_TWIST", "twist the wheel first");
                player.Twist = null;
                var name = (string)item["name"];
                JsonObject loot = null;
                if (name == "soft" || name == "hard")
                    Add(player.Data, name, L(item["count"]));
                else
                    loot = player.OpenBox(name);
                return store.Reply(player, ("reward", WheelReward(item)), ("item", item.DeepClone()), ("loot", loot));
            }));

            app.MapGet("/quest", (HttpContext context, Store store) => store.Run(context, player => Json(new JsonObject
            {
                ["quest"] = store.Quests[player.QuestIndex % store.Quests.Count].DeepClone(),
                ["reward"] = new JsonArray(player.QuestRewards.Select(x => x.DeepClone()).ToArray()),
                ["count"] = player.QuestProgress
            })));

            app.MapGet("/player/reward", (HttpContext context, Store store) => store.Run(context, player =>
            {
                if (player.QuestRewards.Count == 0)
                    throw Fail.Invalid("NO_REWARD", "no quest reward to take");
                var reward = player.QuestRewards[0];
                player.QuestRewards.RemoveAt(0);
                foreach (var item in reward.AsArray())
                    player.Grant(item);
                return store.Reply(player, ("reward", reward.DeepClone()));
            }));
        }

        private static double Weight(JsonObject wheelItem) => (double)wheelItem["probability"][0];

        private static JsonObject WheelReward(JsonObject item)
        {
            var name = (string)item["name"];
            return new JsonObject
            {
                ["chest"] = name.StartsWith("fortune") ? name : null,
                ["hard"] = name == "hard" ? L(item["count"]) : 0,
                ["soft"] = name == "soft" ? L(item["count"]) : 0
            };
        }
    }
}
