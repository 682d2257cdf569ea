/*
 * Checks that each action the hive sends over its wire arrives at the scene's server as the packet
 * the client built. The theory runs each row of Sends against a joined scene. It applies the
 * action to the scene's HiveWireBehaviour and fetches the message sent under the row's payload
 * code. It then decodes the payload with protobuf-net into the expected packet's runtime type and
 * compares the two as JSON text. The three facts start from UI input instead: the aim stick, the
 * per-frame loop and the position layout's ready button. Each of them reads back one decoded
 * packet.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ProtoBuf;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Items;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Scenes.Hive;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Tests.Client;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.HiveWire
{
    /// <summary>
    /// Each action the hive sends reaches the realtime server's side of the room as an Identity
    /// packet of the local player, whose payload decodes to the packet the send built.
    /// </summary>
    public class SendTests : ClientTest
    {
        /// <summary>
        /// Each row pairs a send action with the payload code it must go out under and a separately
        /// built packet expected after decoding. Argument order differs between some sends and
        /// their packets, as SendEquip(1, "i1") expects Equip("i1", 1, false, false), so a row
        /// checks the mapping as well as the bytes.
        /// </summary>
        public static IEnumerable<object[]> Sends()
        {
            // One Position value is shared by the Throw, Trap, Position and Spray rows.
            var position = new Position(1f, 0f, 2f);
            yield return Row(w => w.SendTake("i1", "b1"), Codes.Take, new Take("i1", "b1"));
            yield return Row(w => w.SendEquip(1, "i1"), Codes.Equip, new Equip("i1", 1, false, false));
            yield return Row(w => w.SendMelee(2), Codes.Melee, new Melee(2));
            yield return Row(w => w.SendThrow("i6", position, 500), Codes.Throw, new Throw("i6", position, 500));
            yield return Row(w => w.SendDrop(new List<string> {"i1", "i4"}), Codes.Drop, new Drop(new List<string> {"i1", "i4"}));
            yield return Row(w => w.SendConsume(1, "i4"), Codes.Consume, new Consume(1, "i4"));
            yield return Row(w => w.SendTrap(1, "i7", position), Codes.Trap, new Trap("i7", 1, position));
            // Here the Position itself is the payload, with no wrapping packet.
            yield return Row(w => w.SendPosition(position), Codes.Position, position);
            yield return Row(w => w.SendAssemble(1, "f1"), Codes.Assemble, new Assemble(1, "f1"));
            yield return Row(w => w.SendSpray(1, position), Codes.Spray, new Spray(1, position));
            // The expected buffer is a second instance built the same way, so the match rests on
            // the JSON comparison and not on references.
            yield return Row(w => w.SendProjectileBuffer(new ProjectilesBuffer(new[] {new Projectile(Projectile.Trail, 0, 3f)})),
                Codes.ProjectilesBuffer, new ProjectilesBuffer(new[] {new Projectile(Projectile.Trail, 0, 3f)}));
        }

        [Theory]
        [MemberData(nameof(Sends))]
        public void SendReachesTheServerAsItsPacket(Action<HiveWireBehaviour> send, byte payloadType, ICompactSerializable packet)
        {
            using (var scene = new HiveScene().Joined())
            {
                // The scene has already joined the room, so the send can go out at once.
                send(scene.Wire);

                var sent = scene.Sent(payloadType);
                using (var stream = new MemoryStream(sent.Payload))
                {
                    // Decoding into packet.GetType() instead of a fixed type lets one method cover
                    // every row; a payload that doesn't decode as that type fails here.
                    var decoded = Serializer.NonGeneric.Deserialize(packet.GetType(), stream);
                    // Comparing serialized JSON compares public state member by member, so the
                    // packet types need no Equals of their own.
                    Assert.Equal(JsonConvert.SerializeObject(packet), JsonConvert.SerializeObject(decoded));
                }
            }
        }

        [Fact]
        public void ReleasingTheAimStickShootsAtTheEnemyAhead()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                var stick = scene.Ui.RotateJoystick;
                // Pressing alone sends nothing; the test waits until actor 1's weapon reports its
                // input as down and only then releases, because the shot goes out on release.
                stick.OnPointerDown(new PointerEventData(null));
                scene.Until(() => scene.Actor(1).GetComponent<Behaviours.Actor.ActorWeaponBehaviour>().IsInputDown);
                stick.OnPointerUp(new PointerEventData(null));

                var shot = scene.Sent(Codes.ProjectilesBuffer).GetBytesAs<ProjectilesBuffer>();
                // Exactly one projectile is expected, of the Melee type, and it comes from actor
                // identity 2.
                Assert.Equal(new[] {Projectile.Melee}, shot.Projectiles.Select(p => p.Type));
                Assert.Equal(new byte[] {2}, shot.Projectiles.Select(p => p.ActorIdentity));
            }
        }

        [Fact]
        public void LoopSendsWhereTheLocalActorStands()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                // Moving the local actor to (2, 0, 1) makes the loop report the new spot in an
                // Orientation packet.
                scene.Actor(1).transform.position = new Vector3(2f, 0f, 1f);

                // Orientation packets from the spawn point may already have gone out, so the
                // predicate picks the one whose x is the moved 2f before z is checked against 1f.
                var standing = scene.Sent(Codes.Orientation, i => 2f == i.GetBytesAs<Orientation>().Position.x)
                    .GetBytesAs<Orientation>();
                Assert.Equal(1f, standing.Position.z);
            }
        }

        [Fact]
        public void ReadyWithoutAPickOnTheMapLandsWhereTheActorStands()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                // The tutorial flag is set before the layout is initialized, so the layout starts
                // with it marked complete.
                PrefsStorage.Instance.SelectTutorialComplete = true;
                scene.Ui.PositionLayout.Initialize(new Position(10f, 0f, 20f));

                // The ready button is private and is reached through Field; it is clicked without
                // any point picked on the map.
                Click(Field<Button>(scene.Ui.PositionLayout, "readyButton"));

                var landing = scene.Sent(Codes.Position).GetBytesAs<Position>();
                // The landing takes x and z from the position the layout was initialized with,
                // (10, 20); y is not checked.
                Assert.Equal((10f, 20f), (landing.x, landing.z));
            }
        }

        /// <summary>
        /// Packs a row in the parameter order of SendReachesTheServerAsItsPacket, because
        /// MemberData passes the values by position.
        /// </summary>
        private static object[] Row(Action<HiveWireBehaviour> send, byte payloadType, ICompactSerializable packet)
        {
            return new object[] {send, payloadType, packet};
        }
    }
}
