/*
 * Connects the hive scene to a realtime room, sends the local player's state and actions, and
 * routes incoming server packets to the render and UI behaviours. TryConnect builds the wire and a
 * repeating loop that pumps the wire and publishes the local actor's orientation on each tick,
 * then connects and joins the hive's room, which signals JoinListener. Outgoing actions are
 * wrapped in an Identity packet tagged with the local identity and a payload type, then sent under
 * IdentityCode. Incoming events are decoded by code in OnWirePacket, and world frames also carry a
 * buffer of further packets that are replayed through the same dispatcher. An interruption starts
 * a timed reconnect cycle, and destroy or quit disconnects the wire and stops the loop.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Assets.Sources.Scenes.Hive;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Contracts;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Items;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Engine.Utils;
using ObvaRix.Mars.Engine.Wire;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using Room = ExitGames.Client.Photon.LoadBalancing.Room;
using Time = ObvaRix.Mars.Engine.Utils.Time;
using Items = ObvaRix.Mars.Engine.Models.Packets.Items;
using Triggers = ObvaRix.Mars.Engine.Models.Packets.Triggers;
using Explode = ObvaRix.Mars.Engine.Models.Packets.Triggers.Explode;
using Stage = ObvaRix.Mars.Engine.Models.Packets.Triggers.Stage;

namespace ObvaRix.Mars.Scenes.Hive
{
    public class HiveWireBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Emits on each room join and is exposed as JoinListener.
        /// </summary>
        [NotNull]
        private readonly ISubject<Unit> onJoinSubject = new Subject<Unit>();

        /// <summary>
        /// Wait before each reconnect attempt, including the first one after an interrupt.
        /// </summary>
        [NotNull]
        private static readonly TimeSpan ReconnectDelay = TimeSpan.FromSeconds(1.0);

        private const int LoopDelay = 75;
        /// <summary>
        /// Attempt limit checked in TryReconnect. Because the check is ReconnectCount &lt;
        /// reconnectCount, up to five attempts run before the cycle gives up.
        /// </summary>
        private const int ReconnectCount = 4;

        /// <summary>
        /// Event codes. IdentityCode carries packets sent by players, and the other codes are world
        /// frames and server triggers matched in OnWirePacket.
        /// </summary>
        private const byte IdentityCode = 1;
        private const byte SqueezeCode = 34;
        private const byte WorldCode = 48;
        private const byte StartCode = 80;
        private const byte EndCode = 81;
        private const byte StageCode = 82;
        private const byte DeathCode = 84;
        private const byte KillCode = 85;
        private const byte ThrowCode = 86;
        private const byte ExplodeCode = 87;
        private const byte ConsumeCode = 88;
        private const byte AssembleCode = 89;
        private const byte DamageCode = 96;
        private const byte TakeCode = 99;
        private const byte SprayCode = 100;
        private const byte TrapCode = 101;

        /// <summary>
        /// Payload types carried inside an Identity packet, telling the receiver how to read the
        /// packet's bytes.
        /// </summary>
        private const byte PositionPayload = 2;
        private const byte OrientationPayload = 4;
        private const byte TakePayload = 9;
        private const byte DropPayload = 16;
        private const byte EquipPayload = 17;
        private const byte ConsumePayload = 18;
        private const byte ThrowPayload = 19;
        private const byte TrapPayload = 20;
        private const byte AssemblePayload = 22;
        private const byte SprayPayload = 23;
        private const byte ProjectilesBufferPayload = 32;
        private const byte MeleePayload = 33;

        private Wire localWire;
        private Loop localLoop;
        private HiveRenderBehaviour renderBehaviour;
        private HiveUiBehaviour uiBehaviour;
        /// <summary>
        /// Arrival time of the previous world frame. It stays 0 until the first frame arrives and
        /// is used to derive FrameDelay.
        /// </summary>
        private long lastFrameAt = 0;

        /// <summary>
        /// Attempts made in the current reconnect cycle, reset to 0 only when a reconnect succeeds.
        /// </summary>
        private int reconnectCount = 0;
        /// <summary>
        /// True while a reconnect cycle is under way. It suppresses further interrupt handling and
        /// is passed to Join.
        /// </summary>
        private bool isReconnect = false;

        [NotNull, UsedImplicitly]
        private void Awake()
        {
            renderBehaviour = GetComponent<HiveRenderBehaviour>();
            uiBehaviour = GetComponent<HiveUiBehaviour>();
        }

        [NotNull, UsedImplicitly]
        private void OnDestroy()
        {
            if (localWire == null)
            {
                return;
            }

            // The loop is stopped only once the disconnect observable emits, so the loop keeps
            // calling the wire's Step while the disconnect completes.
            localWire.Disconnect()
                .Subscribe(unit =>
                {
                    if (localLoop == null)
                    {
                        return;
                    }

                    localLoop.Stop();
                });
        }

        [NotNull, UsedImplicitly]
        private void OnApplicationQuit()
        {
            // Here the disconnect is fired without waiting and the loop is stopped right away,
            // unlike OnDestroy.
            if (localWire != null && localWire.Connected)
            {
                localWire.Disconnect().FireAndForget();
            }

            if (localLoop == null)
            {
                return;
            }

            localLoop.Stop();
        }

        public void Connect()
        {
            TryConnect();
        }

        /// <summary>
        /// A ReplaySubject with a buffer of 1, so subscribers that arrive late still receive the
        /// latest interrupt.
        /// </summary>
        [NotNull]
        private readonly ISubject<Unit> onInterruptListener = new ReplaySubject<Unit>(1);

        [NotNull]
        public IObservable<Unit> JoinListener
        {
            get { return onJoinSubject; }
        }

        [NotNull]
        public IObservable<Unit> InterruptListener
        {
            get { return onInterruptListener; }
        }

        /// <summary>
        /// Reads from the wire created in TryConnect, so Connect must have run before this is read.
        /// </summary>
        public int Rtt
        {
            get { return localWire.Rtt; }
        }

        /// <summary>
        /// Time between the two most recent world frames, in the units of Time.UnixTime. It stays 0
        /// until two frames have arrived.
        /// </summary>
        public long FrameDelay { get; private set; }

        private byte LocalIdentity
        {
            get { return SimpleStorage.Instance.LocalIdentity; }
        }

        /// <summary>
        /// Order matters here. The wire's listeners are attached and the loop is running before
        /// Connect is issued, and Join is called only after Connect emits.
        /// </summary>
        private void TryConnect()
        {
            var storage = SimpleStorage.Instance;

            // First throws if no hive actor has the local identity, so the hive data must already
            // contain the local player before connecting.
            var local = storage.Db.Hive.Actors.First(a => a.Identity == LocalIdentity);
            var playerId = local.Id;
            var displayName = local.DisplayName;

            var servers = Servers.Instance;

            var hiveInstance = storage.Db.Hive.Instance;
            // The hive instance name is used as the endpoint only when automatic realtime is on
            // and an instance exists. Otherwise the configured RealtimeEndpoint is used.
            var timeStep = servers.AutomaticRealtime && hiveInstance != null
                ? hiveInstance.Name
                : servers.RealtimeEndpoint;

            localWire = new Wire(false, playerId, displayName, timeStep);
            localWire.EventListener.Subscribe(OnWireEvent);
            localWire.InterruptListener.Subscribe(OnLocalInterrupt);

            // Each tick of this loop calls the wire's Step and SnapTransform. Errors from the loop
            // are only logged.
            localLoop = new Loop(LoopDelay, true);

            localLoop.Listener.DoOnError(WxLogger.Err).FireAndForget();

            localLoop.Insert(() => { localWire.Step(); });

            localLoop.Insert(SnapTransform);

            localLoop.Run();

            localWire
                .Connect()
                .Subscribe(w =>
                {
                    // The room name is built from the fixed tag "v1" and the hive id, so every
                    // client in the same hive asks for the same room.
                    var hiveGeoName = new RoomId("v1", storage.Db.Hive.Id).ToString();
                    // In Photon's room options, MaxPlayers 0 means no player limit, and
                    // EmptyRoomTtl keeps an empty room alive for 32000 ms.
                    localWire
                        .Join(hiveGeoName,
                            isReconnect,
                            new RoomOptions
                            {
                                MaxPlayers = 0,
                                EmptyRoomTtl = 32000,
                                CustomRoomProperties = new Hashtable {{"id", playerId}}
                            })
                        .Subscribe(OnLocalJoin);
                });
        }

        /// <summary>
        /// Each call waits ReconnectDelay, continues on the main thread and makes one attempt. A
        /// failed attempt calls TryReconnect again, so attempts chain until one succeeds or the
        /// limit is passed.
        /// </summary>
        private void TryReconnect()
        {
            Observable.Timer(ReconnectDelay)
                .ObserveOnMainThread()
                .Subscribe(t =>
                {
                    // Trace: reconnectCount goes from 1 to 5 across the attempts. After the fifth
                    // attempt fails, 4 < 5 holds and the cycle ends with isReconnect still true,
                    // so later interrupts start no new cycle.
                    if (ReconnectCount < reconnectCount)
                    {
                        if (null != uiBehaviour)
                        {
                            uiBehaviour.RenderConnectLayout("Disconnected");
                        }
                        return;
                    }

                    reconnectCount++;

                    if (null != uiBehaviour)
                    {
                        // Shows the limit minus the attempts made so far, for example 3 on the
                        // first attempt.
                        var message = string.Format(@_.GetString("Reconnect... {0}"), ReconnectCount - reconnectCount);
                        uiBehaviour.RenderConnectLayout(message);
                    }

                    // Success resets both fields, so a later interrupt can start a fresh cycle,
                    // and it passes null to RenderConnectLayout.
                    localWire.Reconnect().Subscribe(w =>
                    {
                        isReconnect = false;
                        reconnectCount = 0;
                        uiBehaviour.RenderConnectLayout(null);
                    }, error => TryReconnect());
                });
        }

        private void OnLocalJoin(Room room)
        {
            onJoinSubject.OnNext(Unit.Default);
        }

        private void OnLocalInterrupt(Unit unit)
        {
            // Interrupts that arrive while a reconnect cycle is active are ignored, so only one
            // timer chain runs at a time.
            if (isReconnect)
            {
                return;
            }

            isReconnect = true;

            uiBehaviour.RenderConnectLayout(@_.GetString("Disconnect..."));

            TryReconnect();

            // Subscribers are notified only after the reconnect cycle has been scheduled.
            onInterruptListener.OnNext(unit);
        }

        /// <summary>
        /// Called on every loop tick. It sends the local actor's body orientation with flags for
        /// the current joystick input, and sends nothing while the local actor is not rendered.
        /// </summary>
        private void SnapTransform()
        {
            if (!renderBehaviour.Actors.ContainsKeySafe(LocalIdentity))
            {
                return;
            }

            var flags = Orientation.Types.None;
            var localGo = renderBehaviour.FindActor(LocalIdentity);
            if (null != localGo)
            {
                var transformBehaviour = localGo.GetComponent<ActorTransformBehaviour>();
                // Force is set only when the move joystick reports force and the rotate joystick
                // is idle. Otherwise a pressed move joystick sets Move. Rotate is added on its
                // own, so both sticks down with force gives Move plus Rotate.
                if (uiBehaviour.TransformJoystick.Down)
                {
                    if (uiBehaviour.TransformJoystick.Force && !uiBehaviour.RotateJoystick.Down)
                    {
                        RichFlags.Set(ref flags, Orientation.Types.Force);
                    }
                    else
                    {
                        RichFlags.Set(ref flags, Orientation.Types.Move);
                    }
                }

                if (uiBehaviour.RotateJoystick.Down)
                {
                    RichFlags.Set(ref flags, Orientation.Types.Rotate);
                }

                var orientation = Orientation.From(transformBehaviour.BodyTransform, flags);
                var packet = Identity.New(LocalIdentity, OrientationPayload, orientation);
                var bytes = packet.AsCompact();
                // Orientation is sent through Event, while the Send methods below all use
                // Reliable.
                localWire.Event(IdentityCode, bytes);
            }
        }

        /// <summary>
        /// Every Send method follows the same shape: wrap the payload in an Identity packet tagged
        /// with LocalIdentity and its payload type, serialize it compactly, and send it reliably
        /// under IdentityCode.
        /// </summary>
        public void SendProjectileBuffer(ProjectilesBuffer buffer)
        {
            // Empty buffers are skipped, so no packet is sent for them.
            if (buffer.IsEmpty())
            {
                return;
            }

            var packet = Identity.New(LocalIdentity, ProjectilesBufferPayload, buffer);
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        public void SendTake(string whatId, string dropBoxId = "")
        {
            var take = new Items.Take(whatId, dropBoxId);
            var packet = Identity.New(LocalIdentity, TakePayload, take);
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        public void SendEquip(byte doll, string whatId, bool autoResolve = false, bool shallow = false)
        {
            var packet = Identity.New(LocalIdentity, EquipPayload, new Equip(whatId, doll, autoResolve, shallow));
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        public void SendMelee(byte targetIdentity)
        {
            var packet = Identity.New(LocalIdentity, MeleePayload, new Melee(targetIdentity));
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        public void SendThrow(string itemId, Position position, int delay)
        {
            var @throw = new Items.Throw(itemId, position, delay);
            var packet = Identity.New(LocalIdentity, ThrowPayload, @throw);
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        public void SendDrop(List<string> itemIds)
        {
            var packet = Identity.New(LocalIdentity, DropPayload, new Drop(itemIds));
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        public void SendConsume(byte state, string itemId = null)
        {
            var consume = new Items.Consume(state, itemId);
            var packet = Identity.New(LocalIdentity, ConsumePayload, consume);
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        /// <summary>
        /// The Trap constructor takes itemId before state, which is the reverse of this method's
        /// parameter order.
        /// </summary>
        public void SendTrap(byte state, string itemId = null, Position position = null)
        {
            var trap = new Items.Trap(itemId, state, position);
            var packet = Identity.New(LocalIdentity, TrapPayload, trap);
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        public void SendPosition(Position target)
        {
            var packet = Identity.New(LocalIdentity, PositionPayload, target);
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        public void SendAssemble(byte state, string formulaId = null)
        {
            var assemble = new Items.Assemble(state, formulaId);
            var packet = Identity.New(LocalIdentity, AssemblePayload, assemble);
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        public void SendSpray(byte state, Position position = null)
        {
            var spray = new Items.Spray(state, position);
            var packet = Identity.New(LocalIdentity, SprayPayload, spray);
            var bytes = packet.AsCompact();
            localWire.Reliable(IdentityCode, bytes);
        }

        /// <summary>
        /// Catches and logs any exception from decoding or handling, so a single bad packet does
        /// not escape into the wire's event subscription.
        /// </summary>
        private void OnWireEvent(EventData e)
        {
            try
            {
                OnWirePacket(e.Code, e.GetBytes());
            }
            catch (Exception ex)
            {
                WxLogger.Err(ex);
            }
        }

        /// <summary>
        /// Dispatches one packet by its event code. It is called both for live events and for
        /// packets replayed from a world frame's buffer.
        /// </summary>
        private void OnWirePacket(byte code, byte[] packet)
        {
            switch (code)
            {
                case IdentityCode:
                {
                    var identity = packet.FromCompact<Identity>();
                    // Only projectile buffers and melee from other actors are rendered. The local
                    // player's own echoes and any other payload type are dropped.
                    if (identity.PayloadType == ProjectilesBufferPayload &&
                        LocalIdentity != identity.Who)
                    {
                        renderBehaviour.RenderProjectileBuffer(identity.Who, identity.GetBytesAs<ProjectilesBuffer>());
                    }
                    else if (identity.PayloadType == MeleePayload && LocalIdentity != identity.Who)
                    {
                        renderBehaviour.RenderMelee(identity.Who, identity.GetBytesAs<Melee>());
                    }

                    break;
                }
                case WorldCode:
                {
                    OnWireFrameWarapper(packet.FromCompact<FrameWrapper>());
                    break;
                }
                case ThrowCode:
                {
                    OnWireThrowTrigger(packet.FromCompact<Triggers.Throw>());
                    break;
                }
                case ExplodeCode:
                {
                    OnWireExplodeTrigger(packet.FromCompact<Explode>());
                    break;
                }
                case AssembleCode:
                {
                    OnWireAssembleTrigger(packet.FromCompact<Triggers.Assemble>());
                    break;
                }
                case ConsumeCode:
                {
                    OnWireConsumeTrigger(packet.FromCompact<Triggers.Consume>());
                    break;
                }
                case DamageCode:
                {
                    OnWireProjectileTrigger(packet.FromCompact<Damage>());
                    break;
                }
                case DeathCode:
                {
                    OnDeathTrigger(packet.FromCompact<Death>());
                    break;
                }
                case KillCode:
                {
                    OnKillTrigger(packet.FromCompact<Kill>());
                    break;
                }
                case StartCode:
                {
                    OnStartTrigger();
                    break;
                }
                case EndCode:
                {
                    OnEndTrigger(packet.FromCompact<End>());
                    break;
                }
                case StageCode:
                {
                    OnStageTrigger(packet.FromCompact<Stage>());
                    break;
                }
                case SqueezeCode:
                {
                    OnSqueeze(packet.FromCompact<Squeeze>());
                    break;
                }
                case TakeCode:
                {
                    OnTakeTrigger(packet.FromCompact<Triggers.Take>());
                    break;
                }
                case TrapCode:
                {
                    OnTrapTrigger(packet.FromCompact<Triggers.Trap>());
                    break;
                }
                case SprayCode:
                {
                    OnSprayTrigger(packet.FromCompact<Triggers.Spray>());
                    break;
                }
                default:
                {
                    // Unknown codes are logged with the packet as Base64 and otherwise ignored.
                    WxLogger.Warn($"unknown: {code}/{Convert.ToBase64String(packet)}");
                    break;
                }
            }
        }

        /// <summary>
        /// Example: frames arriving at 1000 and 1075 set FrameDelay to 75.
        /// </summary>
        private void OnWireFrameWarapper(FrameWrapper frameWrapper)
        {
            var now = Time.UnixTime();
            if (lastFrameAt == 0)
            {
                lastFrameAt = now;
            }
            else
            {
                FrameDelay = now - lastFrameAt;
                lastFrameAt = now;
            }

            var worldProvider = WorldProvider.Instance;
            // CurrentWorld is replaced before rendering, so anything that reads WorldProvider
            // while this frame is rendered sees the new world.
            worldProvider.CurrentWorld = frameWrapper.World;

            renderBehaviour.RenderFrame(frameWrapper);
            uiBehaviour.RenderFrame(frameWrapper);

            var buffer = frameWrapper.Buffer;
            // Buffered packets are handled after the frame itself is rendered. Codes and Packets
            // are read by the same index, so Packets needs an entry for each code.
            if (buffer != null && buffer.Codes != null)
            {
                for (var i = 0; i < buffer.Codes.Count; i++)
                {
                    OnWirePacket(buffer.Codes[i], buffer.Packets[i]);
                }
            }
        }

        private void OnWireThrowTrigger(Triggers.Throw throwTrigger)
        {
            renderBehaviour.RenderThrowTrigger(throwTrigger);
        }

        private void OnWireExplodeTrigger(Explode explodeTrigger)
        {
            renderBehaviour.RenderExplodeTrigger(explodeTrigger);
        }

        private void OnWireAssembleTrigger(Triggers.Assemble trigger)
        {
            var storage = SimpleStorage.Instance;
            var db = storage.Db;

            // A formula matches only if its RootItemDefId is the literal "2000". When it matches
            // and State is 3, the stored medkit count drops by one, clamped so that 0 stays 0.
            var formulaDef = db.SettingsDef.Formulas.FirstOrDefault(f =>
                f.Id == trigger.FormulaId && @"2000" == f.RootItemDefId);
            if (formulaDef != null && trigger.State == 3)
            {
                storage.CurrentMedkitCount = Math.Max(storage.CurrentMedkitCount - 1, 0);
            }

            uiBehaviour.RenderAssemble(trigger);
        }

        private void OnWireConsumeTrigger(Triggers.Consume consumeTrigger)
        {
            renderBehaviour.RenderConsume(consumeTrigger);
        }

        private void OnWireProjectileTrigger(Damage damageTrigger)
        {
            uiBehaviour.RenderProjectile(damageTrigger);
        }

        private void OnKillTrigger(Kill killTrigger)
        {
            renderBehaviour.RenderKill(killTrigger);
            uiBehaviour.RenderKillNotify(killTrigger);
        }

        /// <summary>
        /// Death and End triggers act only for the local identity, and only when results are
        /// attached.
        /// </summary>
        private void OnDeathTrigger(Death deathTrigger)
        {
            if (deathTrigger.Identity != LocalIdentity)
            {
                return;
            }

            if (deathTrigger.Results != null)
            {
                uiBehaviour.RenderResultsLayout(deathTrigger.Results);
            }
        }

        /// <summary>
        /// A start trigger carries no payload to decode. It only hides the position layout.
        /// </summary>
        private void OnStartTrigger()
        {
            GameObjects.NotActive(uiBehaviour.PositionLayout);
        }

        private void OnEndTrigger(End endTrigger)
        {
            if (endTrigger.Identity != LocalIdentity)
            {
                return;
            }

            if (endTrigger.Results != null)
            {
                uiBehaviour.RenderResultsLayout(endTrigger.Results);
            }
        }

        private void OnSqueeze(Squeeze squeeze)
        {
            renderBehaviour.AdjustSqueeze(squeeze);
            uiBehaviour.RenderSqueezeDamage(squeeze);
        }

        private void OnStageTrigger(Stage stageTrigger)
        {
            renderBehaviour.LayoutStage(stageTrigger);
            uiBehaviour.RenderStageNotify(stageTrigger);
        }

        /// <summary>
        /// Owned without an ItemId does nothing, and any result value not listed here is ignored.
        /// </summary>
        private void OnTakeTrigger(Triggers.Take takeTrigger)
        {
            if (takeTrigger.Result == TakeResult.Owned)
            {
                if (takeTrigger.ItemId != null)
                {
                    // ItemDef may be null, and in that case null is passed to the notice.
                    var itemDef = takeTrigger.ItemDef?.AsItemDef();

                    uiBehaviour.RenderTakeNotice(takeTrigger.ItemId, itemDef);

                    SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.LootClip);
                }
            }
            else if (takeTrigger.Result == TakeResult.Full)
            {
                uiBehaviour.ShowInventoryNotify(@_.GetString("Inventory or ammo is full"));
            }
            else if (takeTrigger.Result == TakeResult.Armor)
            {
                uiBehaviour.ShowInventoryNotify(@_.GetString("Armor is maxed out"));
            }
            else if (takeTrigger.Result == TakeResult.Weapon)
            {
                uiBehaviour.ShowInventoryNotify(@_.GetString("No weapon for ammo"));
            }
        }

        private void OnTrapTrigger(Triggers.Trap trap)
        {
            renderBehaviour.RenderTrapTrigger(trap);
        }

        private void OnSprayTrigger(Triggers.Spray spray)
        {
            renderBehaviour.RenderSprayTrigger(spray);
        }
    }
}
