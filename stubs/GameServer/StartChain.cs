// Part of the stand-in game server: the start chain (version, sign-in, config, player, skins, shop items, offers, messages).
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using static GameServer.Store;

namespace GameServer
{
    public static class StartChain
    {
        private static readonly string[] SkinKeys = { "bodySkin", "headSkin", "legsSkin", "spraySkin" };

        public static void Map(WebApplication app)
        {
            app.MapGet("/settings/check_version", (Store store, string version = null) =>
                Results.Text(version == store.AcceptedVersion ? "true" : "false"));

            app.MapGet("/settings/messages", (Store store) => Json(store.Messages));

            app.MapGet("/utils/time/current", () => Results.Text(Millis(DateTime.UtcNow).ToString()));

            app.MapGet("/settings/test", (int code) => Results.StatusCode(code));

            app.MapGet("/settings/refresh", () => Results.Ok());

            app.MapGet("/auth/anonymous", (Store store, string deviceId = null) =>
            {
                lock (store)
                {
                    var player = store.NewPlayer(deviceId);
                    return Json(new JsonObject { ["token"] = player.Token, ["player"] = player.Json() });
                }
            });

            // Links the account to the Facebook token (the stand-in takes the token as the Facebook
            // id); a player already linked to it is signed in instead.
            app.MapPost("/auth/facebook", (HttpContext context, Store store) => store.Run(context, (player, body) =>
            {
                var facebookId = (string)JsonNode.Parse(body)?["token"];
                if (string.IsNullOrEmpty(facebookId))
                    throw Fail.Invalid("INVALID_TOKEN", "no facebook token");
                var owner = store.Players.FirstOrDefault(x => (string)x.Data["fbId"] == facebookId) ?? player;
                owner.Data["fbId"] = facebookId;
                return Json(new JsonObject { ["token"] = owner.Token, ["player"] = owner.Json() });
            }));

            app.MapGet("/player/config", (HttpContext context, Store store) => store.Run(context, player =>
                context.Request.Headers.IfMatch.ToString().Trim('"') == store.Checksum
                    ? Results.StatusCode(StatusCodes.Status304NotModified)
                    : Results.Text(store.ConfigReply, "application/json")));

            app.MapGet("/player", (HttpContext context, Store store) => store.Run(context, player => store.Reply(player)));

            // Saves the skins the player may use and the preferences; the nickname changes only
            // through /player/nickname.
            app.MapPut("/player", (HttpContext context, Store store) => store.Run(context, (player, body) =>
            {
                var save = JsonNode.Parse(body).AsObject();
                foreach (var key in SkinKeys.Where(x => CanUseSkin(player, (string)save[x])))
                    player.Data[key] = (string)save[key];
                if (save["settings"] is JsonObject settings)
                    player.Data["settings"] = settings.DeepClone();
                return store.Reply(player);
            }));

            app.MapGet("/skin", (HttpContext context, Store store) => store.Run(context, player =>
                Json(new JsonObject { ["skins"] = player.Json()["skins"].DeepClone() })));

            app.MapGet("/shop/items", (HttpContext context, Store store) => store.Run(context, player => Json(store.Shop)));

            app.MapGet("/offer", (HttpContext context, Store store) => store.Run(context, player =>
                Json(new JsonObject { ["offers"] = Offers(store, player) })));
        }

        public static bool CanUseSkin(Player player, string name) =>
            Objects(player.Data["skins"]).Any(x => (string)x["name"] == name && (bool)x["canUse"]);

        /// <summary>
        /// The offers the player may still buy: not bought up to their repetition, and within their
        /// durability counted from the player's creation.
        /// </summary>
        public static JsonArray Offers(Store store, Player player)
        {
            var offers = new JsonArray();
            foreach (var offer in Objects(store.Offers["offers"]))
            {
                var durability = L(offer["durability"]);
                var finish = player.CreatedAt.AddMilliseconds(durability);
                player.OffersBought.TryGetValue((string)offer["name"], out var bought);
                if (bought >= L(offer["repetition"]) || durability > 0 && finish <= DateTime.UtcNow)
                    continue;
                var copy = offer.DeepClone().AsObject();
                copy["startDate"] = Date(player.CreatedAt);
                if (durability > 0)
                {
                    copy["finishDate"] = Date(finish);
                    copy["timeLeft"] = (long)(finish - DateTime.UtcNow).TotalMilliseconds;
                }
                offers.Add(copy);
            }
            return offers;
        }
    }
}
