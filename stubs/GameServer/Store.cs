// Part of the stand-in game server: the shipped data, the players kept in memory per bearer token, and the shared replies.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace GameServer
{
    /// <summary>
    /// A refused request: the client reads the body as HttpErrorMessage {failureId, type, message, name}.
    /// </summary>
    public class Fail : Exception
    {
        public readonly int Status;
        public readonly string Name;
        public readonly string Type;

        public Fail(int status, string name, string type, string message) : base(message)
        {
            Status = status;
            Name = name;
            Type = type;
        }

        public static Fail NotFound(string what) => new Fail(404, "NotFoundError", "NOT_FOUND", what + " not found");
        public static Fail Invalid(string type, string message) => new Fail(400, "ValidationError", type, message);
    }

    public class Store
    {
        public const string ClientVersion = "0.10.4-104";
        public const long Day = 24 * 3600 * 1000L;

        public readonly string AcceptedVersion;
        public readonly JsonObject Config;
        public readonly string ConfigReply;
        public readonly string Checksum;
        public readonly JsonObject NewPlayerData = Load("player.json");
        public readonly JsonObject Skins = Load("skins.json");
        public readonly JsonObject Shop = Load("shop.json");
        public readonly JsonObject Offers = Load("offers.json");
        public readonly JsonObject Gifts = Load("gifts.json");
        public readonly JsonArray Quests = Load("quests.json")["quests"].AsArray();
        public readonly JsonObject Messages = Load("messages.json");
        public readonly JsonObject MatchData = Load("match.json");
        public readonly List<Player> Players = new List<Player>();
        public readonly List<Invite> FriendInvites = new List<Invite>();
        public readonly List<Invite> PartyInvites = new List<Invite>();
        public readonly List<Party> Parties = new List<Party>();
        public readonly List<MatchGame> Matches = new List<MatchGame>();
        private readonly Dictionary<string, JsonObject> tokenOfItem = new Dictionary<string, JsonObject>();
        private readonly Dictionary<string, string> rarityOfToken = new Dictionary<string, string>();

        public Store(string acceptedVersion)
        {
            AcceptedVersion = acceptedVersion;
            Config = Load("config.json");
            Checksum = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Config.ToJsonString()))).ToLowerInvariant();
            ConfigReply = new JsonObject { ["config"] = new JsonObject { ["checksum"] = Checksum, ["data"] = Config.DeepClone() } }.ToJsonString();
            foreach (var rarity in Config["cardsRarity"].AsObject())
            {
                foreach (var token in rarity.Value.AsArray())
                {
                    rarityOfToken[(string)token["id"]] = rarity.Key;
                    foreach (var item in token["items"].AsArray())
                        tokenOfItem[(string)item] = token.AsObject();
                }
            }
        }

        private static string Text(string file)
        {
            using (var reader = new StreamReader(typeof(Store).Assembly.GetManifestResourceStream(file)))
                return reader.ReadToEnd();
        }

        /// <summary>
        /// A data file shipped beside the server (its first line is a comment).
        /// </summary>
        public static JsonObject Load(string file) =>
            JsonNode.Parse(Text(file), documentOptions: new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip }).AsObject();

        public JsonObject Common => Config["common"].AsObject();

        #region json helpers
        public static long L(JsonNode node) =>
            node == null ? 0 : (long)decimal.Parse(node.ToJsonString(), CultureInfo.InvariantCulture);

        public static void Add(JsonObject target, string key, long delta) => target[key] = L(target[key]) + delta;

        public static string Date(DateTime time) => time.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture);

        public static long Millis(DateTime time) => new DateTimeOffset(time).ToUnixTimeMilliseconds();

        public static IEnumerable<JsonObject> Objects(JsonNode array) => array.AsArray().Select(x => x.AsObject());

        public static IResult Json(JsonNode reply) => Results.Text(reply.ToJsonString(), "application/json");

        public static IResult Error(Fail fail) => Results.Json(
            new JsonObject { ["type"] = fail.Type, ["message"] = fail.Message, ["name"] = fail.Name }, statusCode: fail.Status);
        #endregion

        #region requests
        /// <summary>
        /// Runs an authorized request: the bearer token picks the player (an unknown or missing one
        /// answers JsonWebTokenError), the raw body is handed on, and a Fail becomes an error reply.
        /// </summary>
        public async Task<IResult> Run(HttpContext context, Func<Player, string, IResult> handler)
        {
            string body;
            using (var reader = new StreamReader(context.Request.Body))
                body = await reader.ReadToEndAsync();
            var header = context.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ") ? header.Substring(7) : null;
            lock (this)
            {
                var player = Players.FirstOrDefault(x => x.Token == token);
                if (player == null)
                    return Error(new Fail(401, "JsonWebTokenError", "UNAUTHORIZED", "invalid token"));
                try
                {
                    return handler(player, body);
                }
                catch (Fail fail)
                {
                    return Error(fail);
                }
            }
        }

        public Task<IResult> Run(HttpContext context, Func<Player, IResult> handler) => Run(context, (player, _) => handler(player));

        /// <summary>
        /// The usual reply: {"player": PlayerMetaDataDef} plus the given keys.
        /// </summary>
        public IResult Reply(Player player, params (string Key, JsonNode Value)[] extra)
        {
            var reply = new JsonObject { ["player"] = player.Json() };
            foreach (var pair in extra)
                reply[pair.Key] = pair.Value;
            return Json(reply);
        }

        public Player Find(string id) => Players.FirstOrDefault(x => x.Id == id) ?? throw Fail.NotFound("player");
        #endregion

        #region players
        public Player NewPlayer(string deviceId)
        {
            var data = NewPlayerData.DeepClone().AsObject();
            var number = Players.Count + 1;
            data["id"] = Guid.NewGuid().ToString("N");
            data["nickname"] = "Player" + number;
            data["code"] = NewCode();
            data["createdAt"] = Date(DateTime.UtcNow);
            var skins = Skins["skins"].DeepClone().AsArray();
            foreach (var skin in Objects(skins))
                skin["canUse"] = skin["cost"] == null;
            data["skins"] = skins;
            var player = new Player(this, data) { Token = Guid.NewGuid().ToString("N"), DeviceId = deviceId };
            player.Recount();
            Players.Add(player);
            return player;
        }

        private string NewCode()
        {
            var alphabet = (string)Common["player_code_alphabet"];
            var length = (int)L(Common["player_code_len"]);
            while (true)
            {
                var code = new string(Enumerable.Range(0, length).Select(_ => alphabet[Random.Shared.Next(alphabet.Length)]).ToArray());
                if (Players.All(x => (string)x.Data["code"] != code))
                    return code;
            }
        }
        #endregion

        #region config lookups
        public JsonObject Item(string id) => Objects(Config["items"]).FirstOrDefault(x => (string)x["id"] == id);

        public JsonObject TokenOf(string itemId) => tokenOfItem.TryGetValue(itemId ?? string.Empty, out var token) ? token : null;

        public string RarityOf(JsonObject token) => rarityOfToken[(string)token["id"]];

        /// <summary>
        /// The weapons (of one rarity, or any that has an upgrade pattern: not the medkit) open at
        /// the given power level.
        /// </summary>
        public List<JsonObject> Tokens(long powerLevel, string rarity = null) =>
            tokenOfItem.Values.Distinct().Where(x => (rarity == null ? Config["cardsRarityPatterns"][RarityOf(x)] != null : RarityOf(x) == rarity)
                && L(x["pl_available"]) <= powerLevel).ToList();

        public long Step(string rarity, string kind, long level) =>
            L(Config["cardsRarityPatterns"][rarity][kind + "_step_" + level]);

        public JsonObject BoxSettings(string type) =>
            Objects(Config["boxes"]).FirstOrDefault(x => (string)x["chest_type"] == type) ?? throw Fail.NotFound("box type " + type);
        #endregion
    }
}
