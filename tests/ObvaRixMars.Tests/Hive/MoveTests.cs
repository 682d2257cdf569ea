using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Views;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Items;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Tests.Client;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Tests.HiveWire
{
    /// <summary>
    /// The local actor's moves in the scene's world: the sticks sprint and aim a throw.
    /// </summary>
    public class MoveTests : ClientTest
    {
        [Fact]
        public void FullMoveStickDeflectionSprints()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                Drag(scene.Ui.TransformJoystick, 0f, 60f);

                scene.Sent(Codes.Orientation, i => i.GetBytesAs<Orientation>().TypeFlags.Has(Orientation.Types.Force));
            }
        }

        [Fact]
        public void ThrowLandsWhereTheAimStickPoints()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                var grenade = WorldProvider.Instance.CurrentWorld.Items.First(i => i.Id == "i6").AsItem();
                scene.Actor(1).GetComponent<ActorThrowBehaviour>().Initialize(grenade);
                Drag(scene.Ui.RotateJoystick, 0f, 25f);
                scene.Until(() => scene.Actor(1).GetComponent<ActorTransformBehaviour>().AimEnabled);
                scene.Ui.RotateJoystick.OnPointerUp(new PointerEventData(null));

                var thrown = scene.Sent(Codes.Throw).GetBytesAs<Throw>();
                Assert.Equal("i6", thrown.ItemId);
                Assert.Equal(5f, thrown.Position.z, 3);
            }
        }

        /// <summary>
        /// A finger down on the stick's centre, then moved by (x, y).
        /// </summary>
        private static void Drag(JoystickViewBehaviour stick, float x, float y)
        {
            stick.OnPointerDown(new PointerEventData(null));
            stick.OnDrag(new PointerEventData(null) {position = new Vector2(x, y)});
        }
    }
}
