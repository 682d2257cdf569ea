using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Assets.Sources.Scenes.Hive;
using ObvaRix.Mars.Behaviours;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Boxes;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Behaviours.Views.Inventory;
using ObvaRix.Mars.Behaviours.Zone;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Contracts;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels.Settings;
using ObvaRix.Mars.Scenes.Hive;
using ObvaRix.Mars.Scenes.Hive.Buffers;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Scenes.Menu.Customization;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using Object = UnityEngine.Object;
using static ObvaRix.Mars.Tests.Client.SceneFiles;
using Time = ObvaRix.Mars.Engine.Utils.Time;
using SprayBehaviour = ObvaRix.Mars.Sources.Behaviours.Items.SprayBehaviour;

namespace ObvaRix.Mars.Tests.HiveWire
{
    /// <summary>
    /// The Hive scene as its file would hold it, for the fixture match with the local player as
    /// actor 1: the scene object with its behaviours, the actor, ragdoll, drop box and noise arrow
    /// prefabs, the main camera; every other serialized field gets a blank object of its type.
    /// Server is the realtime server's side: a client in the hive's room.
    /// </summary>
    public sealed class HiveScene : IDisposable
    {
        public readonly GameObject Root;
        public readonly HiveWireBehaviour Wire;
        public readonly HiveRenderBehaviour Render;
        public readonly HiveUiBehaviour Ui;
        public readonly Server Server;
        public readonly string RoomName;

        private static readonly PropertyInfo MenuConfig = typeof(MetaSettings).GetProperty(nameof(MetaSettings.Settings));

        public HiveScene(int emptyRoomTtl = 32000)
        {
            PlayerLoop.Reset();
            // The fixture's match in a room of its own, its settings with a medkit formula; the
            // client has no name for the fixture's pistol, so the local player has no craft slot for it.
            var hive = Fixtures.HiveJson.Replace("hive-1", Guid.NewGuid().ToString())
                .Replace("[\"100\", \"#\"]", "[\"#\"]").FromJson<Mars.Engine.Models.Hive>();
            var settings = Fixtures.SettingsJson.Replace("\"formulas\": [",
                "\"formulas\": [ { \"id\": \"f2\", \"frame_id\": \"-1\", \"item_id\": \"2000\", \"assembles_after\": 1 },");
            SimpleStorage.Instance.Db = new Db(hive, settings.FromJson<SettingsDef>());
            SimpleStorage.Instance.LocalIdentity = 1;
            RoomName = new RoomId("v1", hive.Id).ToString();
            Server = new Server(RoomName, emptyRoomTtl);

            new GameObject("Camera", typeof(Camera)).tag = "MainCamera";
            Root = new GameObject("Hive", typeof(RectTransform));
            Root.SetActive(false);
            Wire = Root.AddComponent<HiveWireBehaviour>();
            Render = Root.AddComponent<HiveRenderBehaviour>()
                .Set("renderActorPrefab", ActorPrefab())
                .Set("ragdollActorPrefab", Prefab("Ragdoll", typeof(ActorRagdollBehaviour), typeof(AudioSource),
                    typeof(ManikinCustomizationManagerBehaviour)))
                .Set("dropBoxPrefab", Prefab("DropBox", typeof(DropBoxBehaviour)))
                .Set("zoneObject", Zone());
            Ui = Root.AddComponent<HiveUiBehaviour>().Set("defaultNoisePrefab", Prefab("NoiseArrow", typeof(NoiseIndicatorBehaviour)));
            foreach (var type in new[]
                     {
                         typeof(MapBehaviour), typeof(StatusEffectsUiBehaviour), typeof(DamageIndicatorBehaviour),
                         typeof(InventoryBehaviour), typeof(AssembleViewBehaviour), typeof(SimpleCameraBehaviour),
                         typeof(SprayBehaviour), typeof(SharedBuffersBehaviour), typeof(NoiseRepositoryBehaviour),
                         typeof(ItemsStorageBehaviour), typeof(UnityAdsBehaviour)
                     })
            {
                Root.AddComponent(type);
            }

            Root.GetComponent<ItemsStorageBehaviour>().Set("itemsPrefabs", new[] {WeaponPrefab()})
                .Set("itemsInventoryBackgrounds", new[] {new Sprite()}).Set("itemsRarityBackgrounds", new[] {new Sprite()});
            var inventory = Root.GetComponent<InventoryBehaviour>()
                .Set("inventoryCellPrefab", Prefab("InventoryCell", typeof(Button), typeof(InventoryListItemBehaviour)))
                .Set("assembleCellPrefab", Prefab("AssembleCell", typeof(AssembleListItemBehaviour)));
            // What the menu left for the inventory's cells: the medkit's rarity, a player without cards.
            MenuConfig.SetValue(null, Json.FromJson<MetaSettingsDef>("{\"items\": [], \"cardsRarity\": {\"medkit\": " +
                "[{\"items\": [\"2000\"], \"upgrade_pattern\": \"medkit\"}], \"frame\": [], \"common\": [], " +
                "\"uncommon\": [], \"rare\": [], \"legendary\": []}}"));
            MetaManager.Instance.MetaData.UpdateValue(Json.FromJson<BaseAuthResult>("{\"player\": {\"settings\": {}}}").PlayerMetaData);
            foreach (var behaviour in Root.GetComponentsInChildren<MonoBehaviour>(true)
                         .Concat(Prefabs.GetComponentsInChildren<MonoBehaviour>(true)).ToList())
            {
                Blank(behaviour, behaviour.transform, fromScene: false);
            }

            // What the placeholders lack: the animated notices, the images of the ready button and
            // the map; the closed inventory is hidden, its doll inside it.
            Field<GameObject>(Ui.NotifyLayout, "rootLayout").AddComponent<Animator>();
            Field<Text>(Ui.PositionLayout, "noticeText").gameObject.AddComponent<Animator>();
            Field<GameObject>(Ui.PositionLayout, "tutorial2Object").AddComponent<Animator>();
            Field<Button>(Ui.PositionLayout, "readyButton").gameObject.AddComponent<Image>();
            Field<GameObject>(Ui.PositionLayout, "mapTriggerObject").AddComponent<Image>();
            Field<InventoryDollBehaviour>(inventory, "dollBehaviour").transform.SetParent(inventory.InventoryLayout.transform);
            inventory.InventoryLayout.SetActive(false);
            Root.SetActive(true);
            ItemsStorageBehaviour.Instance.Initialize(SimpleStorage.Instance.Db.SettingsDef);
        }

        /// <summary>
        /// Steps the player loop until the condition holds; false after 10 s of wall clock.
        /// </summary>
        public bool Until(Func<bool> condition)
        {
            return PlayerLoop.RunUntil(() =>
            {
                Server.Step();
                return condition();
            }, TimeSpan.FromSeconds(10), PlayerLoop.DefaultDelta);
        }

        /// <summary>
        /// Connects as the scene's start does and waits until the hive is in the room.
        /// </summary>
        public HiveScene Joined()
        {
            var joined = false;
            Wire.JoinListener.Subscribe(unit => joined = true);
            Wire.Connect();
            if (!Until(() => joined))
            {
                throw new TimeoutException("the hive did not join " + RoomName);
            }

            return this;
        }

        /// <summary>
        /// Raises frames of the fixture world as the server sends them before the start and waits
        /// until both actors are rendered with the pistol in hand: the local actor at the origin,
        /// facing actor 2 three units ahead, with a medkit in its bag.
        /// </summary>
        public void Spawn(EventsBuffer buffer = null)
        {
            var db = SimpleStorage.Instance.Db;
            var now = Time.UnixTime();
            var world = WorldDefines.Inflate(db.Hive, db.SettingsDef, now);
            var pistol = world.Items.First(i => i.Id == "i1").AsItem();
            var local = world.FindActor(1);
            local.Inventory.Add(world.Items.First(i => i.Id == "i4").AsItem());
            local.ActiveWeapon = pistol;
            var remote = world.FindActor(2);
            remote.Orientation = new Orientation(new Position(0f, 0f, 3f), Rotation.Zero);
            remote.ActiveWeapon = pistol;
            var frame = new FrameWrapper(TimelineDefines.NewInstance(world, 2, 0, now), world, new List<byte>(), buffer);
            Server.Raise(Codes.FrameWrapper, frame);
            Until(() => null != Actor(1) && null != Actor(2));
            Server.Raise(Codes.FrameWrapper, new FrameWrapper(frame.Timeline, world, frame.Ready, null));
            if (!Until(() => new byte[] {1, 2}.All(a =>
                    "i1" == Actor(a).GetComponent<ActorInventoryBehaviour>().CurrentItemId)))
            {
                throw new TimeoutException("the frame was not rendered");
            }
        }

        /// <summary>
        /// The first Identity packet of that payload type (and match) that the hive raised, once
        /// it arrives.
        /// </summary>
        public Identity Sent(byte payloadType, Func<Identity, bool> matches = null)
        {
            Identity identity = null;
            Until(() => null != (identity = Server.Received
                .Where(e => Codes.Identity == e.Code)
                .Select(e => ((byte[]) e.CustomData).FromCompact<Identity>())
                .FirstOrDefault(i => i.PayloadType == payloadType && (null == matches || matches(i)))));
            Assert.NotNull(identity);
            Assert.Equal(SimpleStorage.Instance.LocalIdentity, identity.Who);
            return identity;
        }

        public static bool Exists(string name)
        {
            return Object.FindObjectsOfType<Transform>().Any(t => t.gameObject.activeInHierarchy && name == t.name);
        }

        public void Dispose()
        {
            Server.Leave();
            PlayerLoop.Reset();
        }

        /// <summary>
        /// The render actor of an identity once a frame has spawned it.
        /// </summary>
        public GameObject Actor(byte identity)
        {
            return Render.FindActor(identity);
        }

        private static GameObject WeaponPrefab()
        {
            var weapon = Prefab("Pistol", typeof(WeaponBehaviour));
            weapon.AddComponent<ItemIdentityBehaviour>().Set("definedIds", "100");
            return weapon;
        }

        private GameObject Zone()
        {
            var zone = Child(Root.transform, "Zone");
            var inner = Child(zone.transform, "Inner");
            inner.AddComponent<ZoneLineRender>();
            zone.AddComponent<ZoneLineRender>();
            zone.AddComponent<ZoneBehaviour>().Set("innerArea", inner);
            return zone;
        }

        private static GameObject ActorPrefab()
        {
            var actor = Prefab("Actor", typeof(Animator), typeof(CharacterController), typeof(AudioSource),
                typeof(ActorBehaviour), typeof(ActorTransformBehaviour), typeof(ActorInventoryBehaviour),
                typeof(ActorWeaponBehaviour), typeof(ActorCrouchBehaviour), typeof(ActorMeleeBehaviour),
                typeof(ActorThrowBehaviour), typeof(ActorTrapBehaviour), typeof(ActorUiBehaviour),
                typeof(ActorTakeQueueBehaviour), typeof(ActorAssistBehaviour), typeof(NoiseInputBehaviour),
                typeof(NoiseOutputBehaviour), typeof(ManikinCustomizationManagerBehaviour));
            actor.GetComponent<ActorWeaponBehaviour>().Set("bulletPrefab", Prefab("Bullet", typeof(SimpleBulletBehaviour)));
            actor.GetComponent<ActorThrowBehaviour>()
                .Set("explosionPrefab", Prefab("explosionPrefab", typeof(AudioSource), typeof(NoiseOutputBehaviour)))
                .Set("throwImageObject", Prefab("ThrowImage", typeof(SpriteRenderer)));
            actor.GetComponent<ActorUiBehaviour>()
                .Set("damageCountTextObject", Prefab("DamageText", typeof(Text), typeof(Animator), typeof(DamageUiBehaviour)));
            return actor;
        }
    }

    /// <summary>
    /// The realtime server's side of the hive's room: it raises packets to the hive and keeps what
    /// the hive raises.
    /// </summary>
    public sealed class Server
    {
        private readonly LoadBalancingClient client = new LoadBalancingClient();

        public readonly List<EventData> Received = new List<EventData>();

        public Server(string roomName, int emptyRoomTtl)
        {
            client.OnEventAction += e => Received.Add(e);
            client.Connect();
            client.OpJoinOrCreateRoom(roomName, new RoomOptions { EmptyRoomTtl = emptyRoomTtl });
            client.Service();
        }

        /// <summary>
        /// A null packet goes as no bytes (a trigger without payload).
        /// </summary>
        public void Raise(byte code, ICompactSerializable packet)
        {
            client.OpRaiseEvent(code, null == packet ? new byte[0] : packet.AsCompact(), true);
        }

        public void Step()
        {
            client.Service();
        }

        public void Leave()
        {
            client.Disconnect();
        }
    }
}
