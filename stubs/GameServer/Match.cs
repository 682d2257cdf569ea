// Part of the stand-in game server: match search, state, start, the hive of a started match, its settings and results.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static GameServer.Store;

namespace GameServer
{
    /// <summary>
    /// A searched match: ready once its players and dummies reach the minimum, lost when its search
    /// time passes before that, started once a player starts it (its hive is built then).
    /// </summary>
    public class MatchGame
    {
        public readonly string Id = Guid.NewGuid().ToString("N");
        public readonly DateTime CreatedAt = DateTime.UtcNow;
        public readonly List<string> Players = new List<string>();
        public string Mode;
        public string PartyId;
        public int Dummies;
        public int MinPlayers;
        public int MaxPlayers;
        public long StartTime;
        public long SearchTime;
        public JsonObject Hive;

        public bool Ready => Players.Count + Dummies >= MinPlayers;
        public bool Lost => Hive == null && !Ready && DateTime.UtcNow > CreatedAt.AddMilliseconds(SearchTime);
        public string State => Hive != null ? "started" : Ready ? "ready" : "searching";
    }

    public static class Match
    {
        public static void Map(WebApplication app)
        {
            app.MapGet("/match/settings", (HttpContext context, Store store, string mode = "classic") => store.Run(context, player =>
            {
                var settings = Settings(store, mode).DeepClone().AsObject();
                settings["onlineCount"] = store.Players.Count;
                return Json(settings);
            }));

            // The engine's SettingsDef: the config's items (weapons with their subtype's stats) and
            // formulas, with the effects, rules and actor of match.json.
            app.MapGet("/settings", (Store store, string mode = "classic") =>
            {
                Settings(store, mode);
                var items = store.Config["items"].DeepClone().AsArray();
                foreach (var item in Objects(items))
                {
                    foreach (var stat in store.MatchData["weapon_stats"][(string)item["subtype"]]?.AsObject() ?? new JsonObject())
                        item[stat.Key] = stat.Value.DeepClone();
                }
                return Json(new JsonObject
                {
                    ["items"] = items, ["formulas"] = store.Config["formulas"].DeepClone(),
                    ["effects"] = store.MatchData["effects"].DeepClone(), ["dynamic_rules"] = new JsonObject { ["rules"] = new JsonArray() },
                    ["default_actor_def"] = store.MatchData["default_actor_def"].DeepClone()
                });
            });

            // Joins the party's match, or an open match of the mode, or a new one; answers its id.
            app.MapGet("/match/find", (HttpContext context, Store store, string mode = "classic", int? startTime = null, int? searchTime = null,
                int? dummies = null, int? maxPlayers = null, int? minPlayers = null, string partyId = null) => store.Run(context, player =>
            {
                var settings = Settings(store, mode);
                Leave(store, player, store.Matches.FirstOrDefault(x => x.Hive == null && x.Players.Contains(player.Id)));
                var party = partyId == null ? null : store.Parties.FirstOrDefault(x => x.Id == partyId && x.Players.Contains(player.Id))
                    ?? throw Fail.NotFound("party " + partyId);
                var match = store.Matches.FirstOrDefault(x => party != null
                    ? x.Id == party.MatchId
                    : x.Mode == mode && x.PartyId == null && x.Hive == null && !x.Lost && x.Players.Count + x.Dummies < x.MaxPlayers);
                if (match == null)
                {
                    match = new MatchGame
                    {
                        Mode = mode, PartyId = partyId, Dummies = dummies ?? (int)L(settings["dummies"]),
                        MinPlayers = minPlayers ?? (int)L(settings["minPlayers"]), MaxPlayers = maxPlayers ?? (int)L(settings["maxPlayers"]),
                        StartTime = startTime ?? L(settings["startTime"]), SearchTime = searchTime ?? L(settings["searchTime"])
                    };
                    store.Matches.Add(match);
                    if (party != null)
                    {
                        match.Players.AddRange(party.Players);
                        party.MatchId = match.Id;
                    }
                }
                if (!match.Players.Contains(player.Id))
                    match.Players.Add(player.Id);
                return Results.Text(match.Id);
            }));

            // "searching", "ready" or "started"; a match lost or unknown answers NotFoundError.
            app.MapGet("/match/state/{id}", (string id, HttpContext context, Store store) => store.Run(context, player =>
                Results.Text(Find(store, id).State)));

            app.MapGet("/match/start/{id}", (string id, HttpContext context, Store store) => store.Run(context, player =>
                Results.Text(Start(store, Find(store, id)).State)));

            app.MapGet("/match/{id}", (string id, HttpContext context, Store store) => store.Run(context, player =>
                Json(Find(store, id).Hive ?? throw Fail.Invalid("NOT_STARTED", "the match has not started"))));

            app.MapDelete("/match/leave", (HttpContext context, Store store, string matchId = null) => store.Run(context, player =>
            {
                Leave(store, player, Find(store, matchId));
                return Results.Ok();
            }));

            app.MapPost("/match/results", (HttpContext context, Store store) => store.Run(context, (player, body) =>
            {
                ApplyResults(player, JsonNode.Parse(body).AsObject());
                return store.Reply(player);
            }));

            // After a rewarded ad the match's experience and soft are given again times the bonus of its mode's
            // settings, coefficient - 1 (what the results screen shows); a match it doesn't know counts as classic.
            app.MapPost("/match/results/ad", (HttpContext context, Store store) => store.Run(context, (player, body) =>
            {
                var request = JsonNode.Parse(body);
                var match = store.Matches.FirstOrDefault(x => x.Id == (string)request["matchId"]);
                var bonus = (double)Settings(store, match?.Mode ?? "classic")["coefficient"] - 1;
                var paid = new JsonObject();
                foreach (var key in new[] { "xp", "soft" })
                {
                    paid[key] = (long)Math.Round(L(request["reward"][key]) * bonus);
                    Add(player.Data, key, L(paid[key]));
                }
                player.Recount();
                return store.Reply(player, ("additionalReward", paid));
            }));

            MapArena(app);
        }

        /// <summary>
        /// The older arena requests: a classic match found, started with the dummies asked, results.
        /// </summary>
        private static void MapArena(WebApplication app)
        {
            app.MapGet("/v1/arena/match", (HttpContext context, Store store, int? players_max_count = null) => store.Run(context, player =>
            {
                var match = new MatchGame { Mode = "classic", MinPlayers = 1, MaxPlayers = players_max_count ?? 16, SearchTime = 0 };
                match.Players.Add(player.Id);
                store.Matches.Add(match);
                return Results.Text(match.Id);
            }));

            app.MapGet("/v1/arena/{id}/start", (string id, HttpContext context, Store store, int dummies_count = 0) => store.Run(context, player =>
            {
                var match = Find(store, id);
                match.Dummies = match.Hive == null ? dummies_count : match.Dummies;
                return Json(Start(store, match).Hive);
            }));

            app.MapPost("/v1/arena/results", (HttpContext context, Store store) => store.Run(context, (player, body) =>
            {
                ApplyResults(player, JsonNode.Parse(body).AsObject());
                return store.Reply(player);
            }));
        }

        private static JsonObject Settings(Store store, string mode) =>
            store.MatchData[mode ?? string.Empty] as JsonObject ?? throw Fail.NotFound("match mode " + mode);

        private static MatchGame Find(Store store, string id)
        {
            var match = store.Matches.FirstOrDefault(x => x.Id == id) ?? throw Fail.NotFound("match");
            if (match.Lost)
            {
                store.Matches.Remove(match);
                throw Fail.NotFound("match");
            }
            return match;
        }

        private static void Leave(Store store, Player player, MatchGame match)
        {
            if (match == null)
                return;
            match.Players.Remove(player.Id);
            if (match.Players.Count == 0)
                store.Matches.Remove(match);
        }

        /// <summary>
        /// MatchResults {xp, soft, points, ratingPoints, equipments_reduce, place} of the player's match.
        /// </summary>
        private static void ApplyResults(Player player, JsonObject results)
        {
            Add(player.Data, "xp", L(results["xp"]));
            Add(player.Data, "soft", L(results["soft"]));
            player.AddPoints(L(results["points"]));
            player.AddRating(L(results["ratingPoints"]));
            foreach (var used in Objects(results["equipments_reduce"] ?? new JsonArray()))
            {
                var equipment = Objects(player.Data["equipments"])
                    .FirstOrDefault(x => (string)x["id"] == (string)used["id"] || (string)x["item_id"] == (string)used["id"]);
                if (equipment != null)
                    equipment["count"] = Math.Max(0, L(equipment["count"]) - L(used["count"]));
            }
            player.FinishedMatch();
            player.Recount();
        }

        /// <summary>
        /// Builds the hive once: the match's players as actors (their level, rating, skins, slots and
        /// consumables), then the dummies, and the map's stages, waves and items.
        /// </summary>
        private static MatchGame Start(Store store, MatchGame match)
        {
            if (match.Hive != null)
                return match;
            if (!match.Ready)
                throw Fail.Invalid("NOT_READY", "not enough players yet");
            var coop = match.Mode == "duo";
            var actors = new JsonArray();
            var players = match.Players.Select(store.Find).ToList();
            for (var i = 0; i < players.Count + match.Dummies; i++)
            {
                var data = i < players.Count ? players[i].Data : store.NewPlayerData;
                actors.Add(new JsonObject
                {
                    ["id"] = i < players.Count ? players[i].Id : "dummy-" + i, ["identity"] = i + 1,
                    ["display_name"] = i < players.Count ? (string)data["nickname"] : "Bot " + (i + 1),
                    ["level"] = L(data["level"]), ["rating"] = L(data["ratingPoints"]), ["country_code"] = (string)data["countryCode"],
                    ["head_skin"] = (string)data["headSkin"], ["legs_skin"] = (string)data["legsSkin"],
                    ["body_skin"] = (string)data["bodySkin"], ["spray_skin"] = (string)data["spraySkin"],
                    ["health"] = L(data["health"]), ["team"] = coop ? i / 2 : i,
                    ["local_settings"] = new JsonObject
                    {
                        ["slot_tokens"] = i < players.Count ? data["settings"]["slot_tokens"].DeepClone() : new JsonArray("#", "#", "#", "#")
                    },
                    ["consumables"] = new JsonArray(i < players.Count
                        ? Objects(data["equipments"]).Where(x => L(x["count"]) > 0).Select(x => (JsonNode)Consumable(x)).ToArray()
                        : Array.Empty<JsonNode>())
                });
            }
            match.Hive = new JsonObject
            {
                ["id"] = match.Id,
                ["instance"] = new JsonObject { ["id"] = match.Id, ["ipv4"] = "127.0.0.1", ["name"] = match.Id, ["region"] = "local" },
                ["coop"] = coop, ["delay_time"] = match.StartTime, ["actors"] = actors,
                ["stages"] = store.MatchData["stages"].DeepClone(), ["spawn_waves"] = store.MatchData["spawn_waves"].DeepClone(),
                ["items"] = store.MatchData["items"].DeepClone()
            };
            return match;
        }

        private static JsonObject Consumable(JsonObject equipment)
        {
            var consumable = new JsonObject();
            foreach (var key in new[] { "id", "frame_id", "item_id", "resource_1", "resource_2", "assembles_after", "clip_size", "count" })
                consumable[key] = equipment[key]?.DeepClone();
            return consumable;
        }
    }
}
