/*
 * Drives a joined hive scene with packets raised by the test server and waits, through
 * scene.Until, for the client's visible reaction. Those reactions include active bullets, damage
 * indicators, prefabs found by name, UI text, stored counters and the results layout. Most tests
 * call Spawn first so handlers aimed at actor 1, treated as the local one, or actor 2 have objects
 * to act on. Private UI members are read and set by their field names through Field and Set, so
 * renaming such a field breaks these tests. The ad test also checks the paid bonus against the
 * test server's own store.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UniRx;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Behaviours;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Behaviours.Views.Inventory;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Meta;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.Packets.Triggers;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Player;
using ObvaRix.Mars.Storage;
using Object = UnityEngine.Object;
using Stage = ObvaRix.Mars.Engine.Models.Packets.Triggers.Stage;
using ObvaRix.Mars.Tests.Client;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.HiveWire
{
    /// <summary>
    /// Each packet kind the realtime server raises to the hive's room is decoded by the wire and
    /// handed to its render or UI handler.
    /// </summary>
    public class ReceiveTests : ClientTest
    {
        [Fact]
        public void FrameIsRenderedThenItsBufferedPacketsAreHandled()
        {
            using (var scene = new HiveScene().Joined())
            {
                var positionLayout = scene.Ui.PositionLayout.gameObject;
                // A buffered StartTrigger with an empty payload rides along with the spawn;
                // afterwards actor 2 must stand at (0, 0, 3) and the position layout must hide.
                scene.Spawn(new EventsBuffer(new List<byte> {Codes.StartTrigger}, new List<byte[]> {new byte[0]}));

                Assert.Equal(new Vector3(0f, 0f, 3f), scene.Actor(2).transform.position);
                Assert.True(scene.Until(() => !positionLayout.activeSelf));
            }
        }

        [Fact]
        public void ShotOfAnotherActorIsFired()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                var shot = new ProjectilesBuffer(new[] {new Projectile(Projectile.Melee, 1, 0f)});
                // The buffer is wrapped in an Identity packet from actor 2 so it counts as another
                // actor's shot; any active SimpleBulletBehaviour passes the test.
                scene.Server.Raise(Codes.Identity, Identity.New(2, Codes.ProjectilesBuffer, shot));

                Assert.True(scene.Until(() => Object.FindObjectsOfType<SimpleBulletBehaviour>().Any(b => b.gameObject.activeSelf)));
            }
        }

        [Fact]
        public void MeleeOfAnotherActorHitsTheLocalActor()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                // Melee(1) from actor 2 targets actor 1, so the damage indicator must appear.
                scene.Server.Raise(Codes.Identity, Identity.New(2, Codes.Melee, new Melee(1)));

                Assert.True(scene.Until(() => DamageShown(scene)));
            }
        }

        [Fact]
        public void ThrowOfAnotherActorFlies()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                scene.Server.Raise(Codes.ThrowTrigger, new Throw(2, new Position(5f, 0f, 5f)));

                Assert.True(scene.Until(() => HiveScene.Exists("throwWeaponPrefab(Clone)")));
            }
        }

        [Fact]
        public void ExplosionHurtsTheLocalActor()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                // The explosion lists actor 1 among its targets with 40 damage, so both the damage
                // indicator and the explosion prefab must appear.
                scene.Server.Raise(Codes.ExplodeTrigger, new Explode(2, new Position(1f, 0f, 0f), new List<byte> {1}, 40, true));

                Assert.True(scene.Until(() => DamageShown(scene) && HiveScene.Exists("explosionPrefab(Clone)")));
            }
        }

        [Fact]
        public void NoiseWithinTwelveUnitsShowsNoArrow()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                PlayerLoop.StepFor(System.TimeSpan.FromSeconds(2), PlayerLoop.DefaultDelta);
                // Two silent explosions with no targets or damage, at x 9 and x 20. The only arrow
                // found must point at the one at 20, read through the indicator's currentTarget.
                scene.Server.Raise(Codes.ExplodeTrigger, new Explode(2, new Position(9f, 0f, 0f), new List<byte>(), 0, true));
                scene.Server.Raise(Codes.ExplodeTrigger, new Explode(2, new Position(20f, 0f, 0f), new List<byte>(), 0, true));

                NoiseIndicatorBehaviour arrow = null;
                Assert.True(scene.Until(() => null != (arrow = Object.FindObjectsOfType<NoiseIndicatorBehaviour>().FirstOrDefault())));
                Assert.Equal(20f, Field<Transform>(arrow, "currentTarget").position.x);
            }
        }

        [Fact]
        public void ConsumeShowsTheLocalActorsProgress()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                var progress = Field<GameObject>(scene.Actor(1).GetComponent<ActorUiBehaviour>(), "cooldownIndicatorObject");
                // The indicator is hidden first so that only the Consume start packet can make it
                // active again.
                progress.SetActive(false);
                scene.Server.Raise(Codes.ConsumeTrigger, new Consume(1, "i4", Consume.States.Start));

                Assert.True(scene.Until(() => progress.activeSelf));
            }
        }

        [Fact]
        public void AssembledMedkitIsCounted()
        {
            using (var scene = new HiveScene().Joined())
            {
                // The count starts at 2, and the assemble packet for formula f2 must bring it down
                // to 1.
                SimpleStorage.Instance.CurrentMedkitCount = 2;
                scene.Server.Raise(Codes.AssembleTrigger, new Assemble(2, "f2", 3));

                Assert.True(scene.Until(() => 1 == SimpleStorage.Instance.CurrentMedkitCount));
            }
        }

        [Fact]
        public void HitOfTheLocalActorIsShown()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                scene.Server.Raise(Codes.ProjectileTrigger, new Damage(2, 1, 20, false));

                Assert.True(scene.Until(() => DamageShown(scene)));
            }
        }

        [Fact]
        public void ResultsShowForTheLocalPlayersDeathAndEndOnly()
        {
            using (var scene = new HiveScene().Joined())
            {
                var preferences = PlayerPreferencesManager.Instance.PlayerPreferences;
                var finished = preferences.CountFinishedGame;
                // Actor 2's death must not count. Actor 1's death and its End each raise
                // CountFinishedGame by one, two in all.
                scene.Server.Raise(Codes.DeathTrigger, new Death(2, new HiveResults {Identity = 2, Place = 2}));
                scene.Server.Raise(Codes.DeathTrigger, new Death(1, new HiveResults {Identity = 1, Place = 2}));
                scene.Server.Raise(Codes.EndTrigger, new End(1, new HiveResults {Identity = 1, Place = 1}));

                Assert.True(scene.Until(() => finished + 2 == preferences.CountFinishedGame));
                Assert.True(scene.Until(() => Field<ResultsLayoutBehaviour>(scene.Ui, "resultsLayout").Layout.activeSelf));
            }
        }

        [Fact]
        public void AnAdWatchedOnTheResultsPaysTheBonusItShows()
        {
            // The ad test runs against its own server and marks ads ready; the finally block turns
            // that flag off again for the other tests.
            StartOwnServer();
            Advertisement.SetReady(true);
            try
            {
                using (var scene = new HiveScene().Joined())
                {
                    // Clearing the account forces a fresh authorization against that server, and
                    // Ended turns the returned observable into a condition that holds once it
                    // completes.
                    AuthorizationManager.Instance.CurrentAccount = null;
                    Assert.True(scene.Until(Ended(AuthorizationManager.Instance.Authorize())));
                    var store = ServerStore;
                    var player = store.Players.Single();
                    // The balance is read before the ad so the later assertion can check the
                    // increase.
                    var soft = (long) player.Data["soft"];
                    // A bonus of the test's own, +50%: paying the whole reward again would be +100%.
                    store.MatchData["classic"]["coefficient"] = 1.5;
                    store.MatchData["duo"]["coefficient"] = 1.5;
                    // The menu's match settings, which the results read after the menu is gone.
                    var matchSettings = new GameObject("MatchSettings").AddComponent<MatchSettingsManagerBehaviour>();
                    Assert.True(scene.Until(() => matchSettings.LastValue != null));
                    // The ad button as the scene file holds it: hidden, with its own button.
                    var adButton = new GameObject("AdButton", typeof(RectTransform));
                    adButton.SetActive(false);
                    adButton.AddComponent<SingleAdButtonBehaviour>().Set("adButton", adButton.AddComponent<Button>());
                    // The results layout is pointed at this button, so the End packet below must
                    // make it visible.
                    var results = Field<ResultsLayoutBehaviour>(scene.Ui, "resultsLayout").Set("adButton", adButton.GetComponent<SingleAdButtonBehaviour>());

                    scene.Server.Raise(Codes.EndTrigger, new End(1, new HiveResults {Identity = 1, Place = 1, Soft = 40, Exp = 5}));
                    Assert.True(scene.Until(() => adButton.activeSelf));
                    Click(adButton.GetComponent<Button>());

                    // A reward of 40 at coefficient 1.5 shows +60, but the balance rises by 20
                    // only, the bonus part, and the button hides after use.
                    Assert.True(scene.Until(() => Field<Text>(results, "softText").text == "+60"));
                    Assert.Equal(soft + 20, (long) player.Data["soft"]);
                    Assert.Equal("+50%", Field<Text>(results, "adPercentText").text);
                    Assert.False(adButton.activeSelf);
                }
            }
            finally
            {
                Advertisement.SetReady(false);
            }
        }

        /// <summary>
        /// Subscribes immediately and ignores every value; the returned function turns true only on
        /// completion, so a source that errors or never completes keeps it false and the caller's
        /// wait fails.
        /// </summary>
        private static System.Func<bool> Ended<T>(System.IObservable<T> source)
        {
            var ended = false;
            source.Subscribe(_ => { }, () => ended = true);
            return () => ended;
        }

        [Fact]
        public void KillRemovesTheTargetAndIsTold()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                Kills.Instance.Refresh(0, new Dictionary<byte, Actor>());
                scene.Server.Raise(Codes.KillTrigger, new Kill(1, 2, "i1"));

                // The kill must remove actor 2's object from the scene and put the kill message in
                // the notify text.
                Assert.True(scene.Until(() => null == scene.Actor(2)));
                Assert.Equal("One killed Two", NotifyText(scene));
            }
        }

        [Fact]
        public void StageShowsTheZoneAndSqueezeHurtsTheLocalActor()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                var zone = Field<GameObject>(scene.Render, "zoneObject");
                scene.Server.Raise(Codes.StageTrigger, new Stage("s1", "s2", 2));
                // The squeeze lists actor 1 among those outside the zone with damage 5, so the
                // zone object and the damage indicator must both show, along with the warning
                // text.
                scene.Server.Raise(Codes.Squeeze, new Squeeze(new Position(0f, 0f, 0f), 500f, new Position(100f, 0f, 0f), 100f, new List<byte> {1}, 5));

                Assert.True(scene.Until(() => zone.activeSelf && DamageShown(scene)));
                Assert.Equal("Warning! Restricting play area!", NotifyText(scene));
            }
        }

        [Fact]
        public void TakeResultIsTold()
        {
            using (var scene = new HiveScene().Joined())
            {
                var notice = Field<Text>(Field<InventoryBehaviour>(scene.Ui, "inventoryBehaviour"), "inventoryNotificationText");
                // A Full result must be told through the inventory's notification text.
                scene.Server.Raise(Codes.TakeTrigger, new Take(TakeResult.Full, "i1", null));

                Assert.True(scene.Until(() => "Inventory or ammo is full" == notice.text));
            }
        }

        [Fact]
        public void SprayAndTrapOfAnotherActorAnimate()
        {
            using (var scene = new HiveScene().Joined())
            {
                scene.Spawn();
                var trap = scene.Actor(2).GetComponent<ActorTrapBehaviour>();
                // The spray start and the trap cancel both drive ActorTrapBehaviour, which the
                // test reads through its Animating flag.
                scene.Server.Raise(Codes.SprayTrigger, new Spray(2, Spray.States.Start));
                Assert.True(scene.Until(() => trap.Animating));

                scene.Server.Raise(Codes.TrapTrigger, new Trap(2, Trap.States.Cancel));
                Assert.True(scene.Until(() => !trap.Animating));
            }
        }

        private static bool DamageShown(HiveScene scene)
        {
            // Damage counts as shown while the root's damage canvas group has any alpha above 0.
            return Field<CanvasGroup>(scene.Root.GetComponent<DamageIndicatorBehaviour>(), "damageCanvasGroup").alpha > 0f;
        }

        private static string NotifyText(HiveScene scene)
        {
            return Field<Text>(scene.Ui.NotifyLayout, "notifyText").text;
        }
    }
}
