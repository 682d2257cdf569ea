/*
 * Exercises the hive's link to the scene's realtime server by cutting the Photon
 * LoadBalancingClient under the wire and watching the client recover or give up. Drop reaches the
 * private localWire and its client through Field and disconnects it. Each test then polls with
 * scene.Until for one of three things: the interrupt signal and the connect layout, the connect
 * text, or the events the server has received.
 */
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon.LoadBalancing;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ObvaRix.Mars.Engine.Models.Packets;
using Object = UnityEngine.Object;
using ObvaRix.Mars.Tests.Client;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.HiveWire
{
    /// <summary>
    /// The hive's connection to the realtime server: an interrupt starts the reconnect cycle,
    /// which rejoins the room or gives up after its count; leaving the scene leaves the room.
    /// </summary>
    public class WireTests : ClientTest
    {
        [Fact]
        public void InterruptedHiveRejoinsItsRoom()
        {
            using (var scene = new HiveScene().Joined())
            {
                var interrupted = false;
                // The flag is set from the interrupt stream, so the test sees that the drop was
                // reported and not only that the layout appeared.
                scene.Wire.InterruptListener.Subscribe(unit => interrupted = true);
                var connect = Field<GameObject>(scene.Ui, "connectLayout");
                Drop(scene);

                // The connect layout must first appear along with the interrupt, then hide once
                // the rejoin succeeds.
                Assert.True(scene.Until(() => interrupted && connect.activeSelf));
                Assert.True(scene.Until(() => !connect.activeSelf));
                var positionLayout = scene.Ui.PositionLayout.gameObject;
                // After the rejoin, a start trigger from the server must still reach the scene and
                // close the position layout, which shows the room is live again.
                scene.Server.Raise(Codes.StartTrigger, null);
                Assert.True(scene.Until(() => !positionLayout.activeSelf));
            }
        }

        [Fact]
        public void ReconnectGivesUpAfterItsCountWhenTheRoomIsGone()
        {
            using (var scene = new HiveScene(0).Joined())
            {
                var texts = new List<string>();
                var connectText = Field<Text>(scene.Ui, "connectText");
                // The server leaves before the drop, so no reconnect attempt can find the room.
                scene.Server.Leave();
                Drop(scene);

                // Records each distinct text the connect label shows until it reads Disconnected,
                // skipping frames where the text didn't change.
                Assert.True(scene.Until(() =>
                {
                    if (texts.LastOrDefault() != connectText.text)
                    {
                        texts.Add(connectText.text);
                    }

                    return "Disconnected" == connectText.text;
                }));
                // The countdown runs from 3 down to -1, five attempts, before Disconnected; texts
                // shown before the first "Disconnect..." are skipped.
                Assert.Equal(new[] {"Disconnect...", "Reconnect... 3", "Reconnect... 2", "Reconnect... 1", "Reconnect... 0", "Reconnect... -1", "Disconnected"},
                    texts.SkipWhile(t => "Disconnect..." != t));
            }
        }

        [Fact]
        public void LeavingTheSceneLeavesTheRoom()
        {
            using (var scene = new HiveScene().Joined())
            {
                // Destroying the scene root must make the client send a Leave event to the server.
                Object.Destroy(scene.Root);

                Assert.True(scene.Until(() => scene.Server.Received.Any(e => EventCode.Leave == e.Code)));
            }
        }

        /// <summary>
        /// The connection drops under the wire, as a lost network does.
        /// </summary>
        private static void Drop(HiveScene scene)
        {
            var wire = Field<Mars.Engine.Wire.Wire>(scene.Wire, "localWire");
            Field<LoadBalancingClient>(wire, "client").Disconnect();
        }
    }
}
