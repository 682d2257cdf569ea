// Part of the stand-in game server: friends and their invites, party invites and parties, the leaderboard.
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
    /// A friend invite or a party invite (a party invite ends at FinishAt and leads to a party).
    /// </summary>
    public class Invite
    {
        public readonly string Id = Guid.NewGuid().ToString("N");
        public string SenderId;
        public string RecipientId;
        public bool IsAccept;
        public bool IsDenied;
        public bool IsCanceled;
        public int Version;
        public readonly DateTime CreateAt = DateTime.UtcNow;
        public DateTime FinishAt;
        public string PartyId;

        public bool Pending => !IsAccept && !IsDenied && !IsCanceled && (FinishAt == default || FinishAt > DateTime.UtcNow);

        public void Answer(ref bool flag)
        {
            flag = true;
            Version++;
        }
    }

    public class Party
    {
        public readonly string Id = Guid.NewGuid().ToString("N");
        public List<string> Players;
        public readonly DateTime CreateAt = DateTime.UtcNow;
        public string MatchId;

        public JsonObject Json() => new JsonObject
        {
            ["id"] = Id, ["string"] = new JsonArray(Players.Select(x => (JsonNode)x).ToArray()), ["createAt"] = Date(CreateAt), ["matchId"] = MatchId
        };
    }

    public static class Social
    {
        public const int PartyInviteMillis = 60000;

        public static void Map(WebApplication app)
        {
            MapFriends(app);
            MapParty(app);
            MapLeaderboard(app);
        }

        private static void MapFriends(WebApplication app)
        {
            app.MapGet("/friends", (HttpContext context, Store store) => store.Run(context, player =>
                Json(new JsonObject { ["players"] = new JsonArray(player.Friends.Select(x => (JsonNode)store.Find(x).Json()).ToArray()) })));

            app.MapGet("/friends/invites", (HttpContext context, Store store) => store.Run(context, player => Json(new JsonObject
            {
                ["sendInvites"] = FriendInvites(store, x => x.SenderId == player.Id),
                ["getInvites"] = FriendInvites(store, x => x.RecipientId == player.Id)
            })));

            // An unknown code answers ConsistencyError, a friend INVALID_STATE and a second invite
            // DUPLICATE_ERROR, as the add-friend popup reads them.
            app.MapGet("/friends/invites/offer/{code}", (string code, HttpContext context, Store store) => store.Run(context, player =>
            {
                var friend = store.Players.FirstOrDefault(x => (string)x.Data["code"] == code)
                    ?? throw new Fail(404, "ConsistencyError", "NOT_FOUND", "no player has this code");
                if (friend == player || player.Friends.Contains(friend.Id))
                    throw Fail.Invalid("INVALID_STATE", "the player is already a friend");
                if (store.FriendInvites.Any(x => x.Pending && x.SenderId == player.Id && x.RecipientId == friend.Id))
                    throw new Fail(409, "ValidationError", "DUPLICATE_ERROR", "the invite was already sent");
                var invite = new Invite { SenderId = player.Id, RecipientId = friend.Id };
                store.FriendInvites.Add(invite);
                return Json(new JsonObject { ["invite"] = SimpleInvite(invite), ["isNew"] = true, ["player"] = friend.Json() });
            }));

            app.MapGet("/friends/invites/{id}/confirm", (string id, HttpContext context, Store store) => store.Run(context, player =>
            {
                var invite = FriendInvite(store, id, x => x.RecipientId == player.Id);
                invite.Answer(ref invite.IsAccept);
                player.Friends.Add(invite.SenderId);
                store.Find(invite.SenderId).Friends.Add(player.Id);
                return Json(new JsonObject { ["invite"] = SimpleInvite(invite) });
            }));

            app.MapGet("/friends/invites/{id}/unconfirm", (string id, HttpContext context, Store store) => store.Run(context, player =>
            {
                var invite = FriendInvite(store, id, x => x.RecipientId == player.Id);
                invite.Answer(ref invite.IsDenied);
                return Json(new JsonObject { ["invite"] = SimpleInvite(invite) });
            }));

            app.MapDelete("/friends/invites/{id}", (string id, HttpContext context, Store store) => store.Run(context, player =>
            {
                var invite = FriendInvite(store, id, x => x.SenderId == player.Id);
                invite.Answer(ref invite.IsCanceled);
                return Json(new JsonObject { ["invite"] = SimpleInvite(invite) });
            }));

            app.MapDelete("/friends/{id}", (string id, HttpContext context, Store store) => store.Run(context, player =>
            {
                if (!player.Friends.Remove(id))
                    throw Fail.NotFound("friend");
                var friend = store.Find(id);
                friend.Friends.Remove(player.Id);
                return Json(new JsonObject { ["player"] = friend.Json() });
            }));
        }

        private static JsonArray FriendInvites(Store store, Func<Invite, bool> side) => new JsonArray(store.FriendInvites
            .Where(x => x.Pending && side(x))
            .Select(x => (JsonNode)new JsonObject
            {
                ["id"] = x.Id, ["recipient"] = store.Find(x.RecipientId).Json(), ["sender"] = store.Find(x.SenderId).Json(),
                ["isAccept"] = x.IsAccept, ["version"] = x.Version, ["isDenied"] = x.IsDenied, ["isCanceled"] = x.IsCanceled
            }).ToArray());

        private static Invite FriendInvite(Store store, string id, Func<Invite, bool> side) =>
            store.FriendInvites.FirstOrDefault(x => x.Id == id && x.Pending && side(x)) ?? throw Fail.NotFound("invite");

        private static JsonObject SimpleInvite(Invite invite) => new JsonObject
        {
            ["id"] = invite.Id, ["recipient"] = invite.RecipientId, ["sender"] = invite.SenderId,
            ["isAccept"] = invite.IsAccept, ["version"] = invite.Version, ["isDenied"] = invite.IsDenied, ["isCanceled"] = invite.IsCanceled
        };

        private static void MapParty(WebApplication app)
        {
            app.MapGet("/party/invites/offer/{id}", (string id, HttpContext context, Store store) => store.Run(context, player =>
            {
                if (!player.Friends.Contains(id))
                    throw Fail.Invalid("INVALID_STATE", "the player is not a friend");
                var invite = new Invite { SenderId = player.Id, RecipientId = id, FinishAt = DateTime.UtcNow.AddMilliseconds(PartyInviteMillis) };
                store.PartyInvites.Add(invite);
                return Json(new JsonObject { ["invite"] = PartyInvite(store, invite, false) });
            }));

            app.MapGet("/party/invites", (HttpContext context, Store store) => store.Run(context, player => Json(new JsonObject
            {
                ["getInvites"] = PartyInvites(store, x => x.RecipientId == player.Id),
                ["sendInvites"] = PartyInvites(store, x => x.SenderId == player.Id)
            })));

            app.MapGet("/party/invites/{id}", (string id, HttpContext context, Store store) => store.Run(context, player =>
                Json(new JsonObject { ["invite"] = PartyInvite(store, FindPartyInvite(store, id, player, false), false) })));

            app.MapDelete("/party/invites/{id}", (string id, HttpContext context, Store store) => store.Run(context, player =>
            {
                var invite = FindPartyInvite(store, id, player, true, x => x.SenderId == player.Id);
                invite.Answer(ref invite.IsCanceled);
                return Json(new JsonObject { ["invite"] = PartyInvite(store, invite, false) });
            }));

            // Accepting makes the party of the two players; the inviter finds it through the invite.
            app.MapGet("/party/invites/{id}/confirm", (string id, HttpContext context, Store store) => store.Run(context, player =>
            {
                var invite = FindPartyInvite(store, id, player, true, x => x.RecipientId == player.Id);
                var party = new Party { Players = new List<string> { invite.SenderId, invite.RecipientId } };
                store.Parties.Add(party);
                invite.PartyId = party.Id;
                invite.Answer(ref invite.IsAccept);
                return Json(new JsonObject { ["party"] = party.Json() });
            }));

            app.MapGet("/party/invites/{id}/unconfirm", (string id, HttpContext context, Store store) => store.Run(context, player =>
            {
                var invite = FindPartyInvite(store, id, player, true, x => x.RecipientId == player.Id);
                invite.Answer(ref invite.IsDenied);
                return Json(PartyInvite(store, invite, false));
            }));

            app.MapGet("/party/{id}", (string id, HttpContext context, Store store) => store.Run(context, player =>
                Json(new JsonObject { ["party"] = (store.Parties.FirstOrDefault(x => x.Id == id) ?? throw Fail.NotFound("party")).Json() })));
        }

        private static Invite FindPartyInvite(Store store, string id, Player player, bool pending, Func<Invite, bool> side = null) =>
            store.PartyInvites.FirstOrDefault(x => x.Id == id && (!pending || x.Pending)
                && (side ?? (y => y.SenderId == player.Id || y.RecipientId == player.Id))(x))
            ?? throw Fail.NotFound("party invite");

        private static JsonArray PartyInvites(Store store, Func<Invite, bool> side) =>
            new JsonArray(store.PartyInvites.Where(x => x.Pending && side(x)).Select(x => (JsonNode)PartyInvite(store, x, true)).ToArray());

        /// <summary>
        /// PartyInvite (with both players' data) when full, else SimplePartyInvate (their ids).
        /// </summary>
        private static JsonObject PartyInvite(Store store, Invite invite, bool full)
        {
            var json = new JsonObject
            {
                ["id"] = invite.Id, ["createAt"] = Date(invite.CreateAt), ["finishAt"] = Date(invite.FinishAt),
                ["isAccept"] = invite.IsAccept, ["version"] = invite.Version, ["isDenied"] = invite.IsDenied, ["isCanceled"] = invite.IsCanceled,
                ["leftTime"] = Math.Max(0, (long)(invite.FinishAt - DateTime.UtcNow).TotalMilliseconds)
            };
            if (full)
            {
                json["invited"] = store.Find(invite.RecipientId).Json();
                json["inviting"] = store.Find(invite.SenderId).Json();
            }
            else
            {
                json["invitedId"] = invite.RecipientId;
                json["invitingId"] = invite.SenderId;
                json["partyId"] = invite.PartyId;
            }
            return json;
        }

        private static void MapLeaderboard(WebApplication app)
        {
            app.MapGet("/leaderboard", (HttpContext context, Store store, int limit = 20, int from = 0, string path = null, bool byCountry = false) =>
                store.Run(context, player => Json(new JsonObject
                {
                    ["players"] = new JsonArray(Ranking(store, player, path, byCountry).Skip(from).Take(limit).Select(x =>
                    {
                        var json = x.Json();
                        json["weekRatingPoints"] = x.WeekPoints;
                        json["lastUpdate"] = Date(DateTime.UtcNow);
                        json["roles"] = new JsonArray();
                        return (JsonNode)json;
                    }).ToArray())
                })));

            app.MapGet("/leaderboard/position", (HttpContext context, Store store, string path = null, bool byCountry = false) =>
                store.Run(context, player => Json(new JsonObject
                {
                    ["position"] = Ranking(store, player, path, byCountry).IndexOf(player) + 1, ["date"] = Date(DateTime.UtcNow)
                })));

            app.MapGet("/leaderboard/count", (HttpContext context, Store store) => store.Run(context, player =>
                Results.Text(store.Players.Count.ToString())));
        }

        /// <summary>
        /// The players by rating points (or this week's, for path "weekRatingPoints"), only those of
        /// the player's country when asked.
        /// </summary>
        private static List<Player> Ranking(Store store, Player player, string path, bool byCountry) => store.Players
            .Where(x => !byCountry || (string)x.Data["countryCode"] == (string)player.Data["countryCode"])
            .OrderByDescending(x => path == "weekRatingPoints" ? x.WeekPoints : L(x.Data["ratingPoints"]))
            .ToList();
    }
}
