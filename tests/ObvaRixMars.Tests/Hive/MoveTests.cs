using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Views;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Items;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Tests.Client;
using ObvaRix.Mars.Util;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.HiveWire
{
    /// <summary>
    /// The local actor's moves in the scene's world: the sticks sprint and aim a throw, an enemy
    /// within reach brings the melee button, a cover ahead crouches it.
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
                var throwing = scene.Actor(1).GetComponent<ActorThrowBehaviour>();
                throwing.Initialize(grenade);
                ActorThrowBehaviour.ExplodeResult exploded = null;
                throwing.ExplodeListener.Subscribe(e => exploded = e);
                Drag(scene.Ui.RotateJoystick, 0f, 25f);
                scene.Until(() => scene.Actor(1).GetComponent<ActorTransformBehaviour>().AimEnabled);
                scene.Ui.RotateJoystick.OnPointerUp(new PointerEventData(null));

                var thrown = scene.Sent(Codes.Throw).GetBytesAs<Throw>();
                Assert.Equal("i6", thrown.ItemId);
                Assert.Equal(5f, thrown.Position.z, 3);
                // Thrown along the z axis, the grenade still flies to the aimed spot before it explodes.
                Assert.True(scene.Until(() => exploded != null));
                Assert.Equal(5f, exploded.Position.z, 3);
            }
        }

        [Fact]
        public void EnemyWithinReachShowsTheMeleeButtonWhoseTapSendsMelee()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                // The melee button hidden as the scene file holds it; the actors on the Default layer.
                var button = Field<Button>(scene.Ui, "meleeButton");
                button.gameObject.SetActive(false);
                scene.Actor(1).GetComponent<ActorMeleeBehaviour>().Set("actorMask", (LayerMask) 1);
                scene.Actor(1).transform.position = new Vector3(0f, 0f, 2f);

                Assert.True(scene.Until(() => button.gameObject.activeSelf));
                Click(button);
                Assert.Equal(2, scene.Sent(Codes.Melee).GetBytesAs<Melee>().TargetIdentity);
            }
        }

        [Fact]
        public void StandingBehindACoverCrouches()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                scene.Actor(1).GetComponent<ActorCrouchBehaviour>().Set("coverLayerMask", (LayerMask) 1);
                new GameObject("Cover", typeof(Collider)).transform.position = new Vector3(0f, 0f, 0.8f);

                Assert.True(scene.Until(() => scene.Actor(1).GetComponent<ActorTransformBehaviour>().CrouchEnabled));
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
