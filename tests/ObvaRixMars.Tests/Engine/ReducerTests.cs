/*
 * Tests for the match engine's reducers. Each test starts an engine through EngineTest, subscribes
 * to the trigger of the action under test, dispatches actions and then asserts the world's state,
 * what the trigger emitted and the counts in the Tracker singleton. Actions that finish later
 * (consume, throw, trap, assemble, disarm, spray) only resolve while the player loop is stepped. A
 * negative start puts the match start in the future; moving World.CreatedAt back later shifts it
 * into the past.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Notifications;
using ObvaRix.Mars.Engine.Core.Reducers;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using Xunit;

namespace ObvaRix.Mars.Tests.Engine
{
    /// <summary>
    /// Joins the collection with parallelization disabled, because the player loop and the Tracker
    /// and Kills singletons are shared across the process.
    /// </summary>
    [Collection("PlayerLoop")]
    public class ReducerTests : EngineTest
    {
        /// <summary>
        /// Builds one buffer from the emitter holding `pellets` identical projectiles aimed at the
        /// target; the buffer tests show a whole buffer spends a single round, however many pellets
        /// it holds.
        /// </summary>
        private static ProjectileBufferAction Shot(byte emitter, byte target, int pellets = 1)
        {
            var projectiles = Enumerable.Range(0, pellets).Select(_ => new Projectile(Projectile.Melee, target, 0f)).ToArray();
            return new ProjectileBufferAction(emitter, new ProjectilesBuffer(projectiles));
        }

        [Fact]
        public void OrientationMovesTheActorOnlyAfterTheStart()
        {
            // Starts the match 10 s in the future, so the first orientation is ignored and x stays
            // 0.
            Start(-10);
            Dispatch(new OrientationAction(1, new Position(5, 0, 5).AsOrientation()));
            Assert.Equal(0f, Actor(1).Orientation.Position.x);

            // Taking 20000 ms off the creation time moves the start from 10 s ahead to 10 s ago,
            // so the same action now moves the actor.
            World.CreatedAt -= 20000;
            Dispatch(new OrientationAction(1, new Position(5, 0, 5).AsOrientation()));
            Assert.Equal(5f, Actor(1).Orientation.Position.x);
        }

        [Fact]
        public void PositionLandsBeforeTheStartAndReportsReady()
        {
            // Position works the other way round: it only applies before the start.
            Start(-10);
            var ready = Listen(Engine.GetTrigger<PositionTrigger>().Listener);

            Dispatch(new PositionAction(1, new Position(7, 0, 7)));
            World.CreatedAt -= 20000;
            Dispatch(new PositionAction(1, new Position(9, 0, 9)));

            // The z of 7 shows the pre-start position landed and the post-start one was ignored;
            // the trigger reports actor 1 exactly once.
            Assert.Equal(7f, Actor(1).Orientation.Position.z);
            Assert.Equal(new byte[] { 1 }, ready);
        }

        [Fact]
        public void TakePicksUpAndEquipsAWeapon()
        {
            Start();
            var takes = Listen(Engine.GetTrigger<TakeTrigger>().Listener);

            Dispatch(new TakeAction(1, "i1"));

            Assert.Null(World.FindItem("i1"));
            Assert.Equal("i1", Actor(1).Doll.Single(d => d.DollType == 1).Item.Id);
            // Taking the pistol fills doll slot 1 and makes it active with a clip of 2, the clip
            // that the later shooting tests use up.
            Assert.Equal(("i1", 2), (Actor(1).ActiveWeapon.Id, Actor(1).ActiveWeapon.CurrentClipSize));
            Assert.Equal(TakeReducer.ResultApply, takes.Single().Result);
            Assert.Equal(1, Tracker.Instance.Get(1, 2));
        }

        [Fact]
        public void TakeRefusesAmmoWithoutWeaponFullArmorAndAFullInventory()
        {
            Start();
            var takes = Listen(Engine.GetTrigger<TakeTrigger>().Listener);
            Actor(1).Armor = 100;

            // The ammo is refused because no weapon is held, and the armor because Armor is
            // already 100.
            Dispatch(new TakeAction(1, "i2"), new TakeAction(1, "i3"));
            // With four items already held, the fixture's settings count the inventory as full, so
            // the next take reports overburden.
            Actor(1).Inventory.AddRange(Enumerable.Range(0, 4).Select(_ => new Item { Id = new AssembleIds("100").ToString() }));
            Dispatch(new TakeAction(1, "i6"));

            Assert.Equal(new[] { TakeReducer.ResultNoWeapon, TakeReducer.ResultMaxArmor, TakeReducer.ResultOverburden }, takes.Select(t => t.Result));
            // Every refused item stays on the ground.
            Assert.Equal(3, new[] { "i2", "i3", "i6" }.Count(id => World.FindItem(id) != null));
        }

        [Fact]
        public void EquipPutsAnItemIntoASlotAndTakesItOut()
        {
            Start();
            Dispatch(new TakeAction(1, "i1"));
            var equips = Listen(Engine.GetTrigger<EquipTrigger>().Listener);

            // Slot 0 removes the item from the doll and clears the active weapon.
            Dispatch(new EquipAction(1, 0, "i1"));
            Assert.Empty(Actor(1).Doll);
            Assert.Null(Actor(1).ActiveWeapon);

            Dispatch(new EquipAction(1, 8, "i1"));
            Assert.Equal(8, Actor(1).Doll.Single().DollType);
            Assert.Equal("i1", Actor(1).ActiveWeapon.Id);

            // A null doll still accepts an equip; the reducer ends up with a one-entry doll.
            Actor(1).Doll = null;
            Dispatch(new EquipAction(1, 1, "i1"));
            Assert.Equal(1, Actor(1).Doll.Single().DollType);
            Assert.All(equips, e => Assert.True(e.Success));
        }

        [Fact]
        public void AutoSelectOfTheMainSlotMakesThePickedWeaponActive()
        {
            Start();
            // Equipping to slot 0 right after the take leaves the pistol held but out of any slot.
            Dispatch(new TakeAction(1, "i1"), new EquipAction(1, 0, "i1"));
            Actor(1).Doll = null;

            // A null item with the auto flag on slot 1 picks the held weapon by itself and makes
            // it active.
            Dispatch(new EquipAction(1, 1, null, true));

            Assert.Equal("i1", Actor(1).ActiveWeapon?.Id);
            Assert.Equal("i1", Actor(1).Doll.Single(d => d.DollType == 1).Item.Id);
        }

        [Fact]
        public void DropPutsItemsIntoOneNearbyBox()
        {
            Start();
            var drops = Listen(Engine.GetTrigger<DropTrigger>().Listener);
            Dispatch(new TakeAction(1, "i1"), new TakeAction(1, "i6"));
            Actor(1).Resource1 = 3;

            // The second drop lands in the box the first one made, so both triggers name one box.
            Dispatch(new DropAction(1, new List<string> { "i6" }, true), new DropAction(1, new List<string> { "i1" }, false));

            var box = Assert.Single(World.Boxes);
            Assert.Equal(new[] { "i6", "i1" }, box.Items.Select(i => i.Id));
            Assert.Equal(3, box.Resource1);
            // The box lands at (2, 2), not at the actor's origin position.
            Assert.Equal((2f, 2f), (box.Orientation.Position.x, box.Orientation.Position.z));
            Assert.Empty(Actor(1).Inventory);
            Assert.Equal(new[] { box.Id, box.Id }, drops.Select(d => d.DropBoxId));
        }

        [Fact]
        public void ConsumeHealsAfterTheItemsTime()
        {
            Start();
            var consumes = Listen(Engine.GetTrigger<ConsumeTrigger>().Listener);
            Actor(1).Health = 50;
            Dispatch(new TakeAction(1, "i4"), new ConsumeAction(1, ConsumeAction.StatesStarted, "i4"));

            // At 0.5 s the heal has not happened; by 1.1 s health is 75 (50 + 25) and the medkit
            // is gone, so the item's time falls between the two steps.
            Step(0.5);
            Assert.Equal(50, Actor(1).Health);
            Step(0.6);

            Assert.Equal(75, Actor(1).Health);
            Assert.Empty(Actor(1).Inventory);
            Assert.Equal(new[] { ConsumeAction.StatesStarted, ConsumeAction.StatesConsumed }, consumes.Select(c => c.State));
        }

        [Fact]
        public void ThrowExplodesAfterTheDelay()
        {
            Start();
            var explodes = Listen(Engine.GetTrigger<ExplodeTrigger>().Listener);
            Dispatch(new TakeAction(1, "i6"), new ThrowAction(1, "i6", new Position(3, 0, 0), 200));
            Assert.Equal("i6", Actor(1).ThrowableBuffer.Single().Id);

            // At 1.1 s actor 2 is untouched; by 1.3 s the blast has taken 40 (100 → 60).
            Step(1.1);
            Assert.Equal(100, Actor(2).Health);
            Step(0.2);

            Assert.Equal(60, Actor(2).Health);
            Assert.Equal(new byte[] { 2 }, explodes.Single().Targets);
            Assert.Empty(Actor(1).ThrowableBuffer);
            // The 40 is counted twice: as item damage of actor 1 and as income of actor 2 from
            // actor 1.
            Assert.Equal((40, 40), (Tracker.Instance.Get(1, TrackerColumns.ItemDamage), Tracker.Instance.GetIncome(2, 1)));
        }

        [Fact]
        public void TrapIsSetThenSprungByAnEnemy()
        {
            // The trigger loop is enabled here because this test needs it; the other tests start
            // without it.
            Start(loopTriggers: true);
            var traps = Listen(Engine.GetTrigger<TrapTrigger>().Listener);
            Dispatch(new TakeAction(1, "i7"), new TrapAction(1, 1, "i7", new Position(10, 0, 0)));

            // The trap only exists in the world after about a second, and by then it has left the
            // inventory.
            Step(1.1);
            Assert.Equal(10f, World.Traps.Single().Position.x);
            Assert.Empty(Actor(1).Inventory);

            // Actor 2 moves one unit from the trap; detonation waits on the wall clock, so the
            // test steps until the trap list is empty rather than for a fixed time.
            MoveTo(2, 11);
            StepUntil(() => World.Traps.Count == 0);

            Assert.Equal(60, Actor(2).Health);
            Assert.Equal(new byte[] { 1, 3 }, traps.Select(t => t.State));
        }

        [Fact]
        public void AssembleBuildsTheItemAfterTheFormulasTime()
        {
            Start();
            var assembles = Listen(Engine.GetTrigger<AssembleTrigger>().Listener);
            // The one unit of Resource1 is what formula f1 spends; the assertions show it drops to
            // 0.
            Actor(1).Resource1 = 1;

            Dispatch(new AssembleAction(1, AssembleAction.StatesStarted, "f1"));
            Step(1.1);

            // The crafted item resolves to definition "100", and it counts toward both the
            // craft-item and the craft-weapon goals.
            Assert.Equal("100", Engine.Db.FindItemDef(Actor(1).Inventory.Single()).Id);
            Assert.Equal(0, Actor(1).Resource1);
            Assert.Equal(new[] { AssembleAction.StatesStarted, AssembleAction.StatesFinished }, assembles.Select(a => a.State));
            Assert.Equal((1, 1), (Tracker.Instance.Get(1, Goals.CraftItem), Tracker.Instance.Get(1, Goals.CraftWeapon)));
        }

        [Fact]
        public void DisarmCompletesAfterOneSecondUnlessInterrupted()
        {
            Start();
            var disarms = Listen(Engine.GetTrigger<DisarmTrigger>().Listener);

            Dispatch(new DisarmAction(1, DisarmAction.StatesStarted, "t"));
            Step(1.1);
            // A second start followed by a progress within the second interrupts it, so the trace
            // is 1, 3 (completed), then 1, 2 with no completion.
            Dispatch(new DisarmAction(1, DisarmAction.StatesStarted, "t"), new DisarmAction(1, DisarmAction.StatesProgressed, "t"));
            Step(1.1);

            Assert.Equal(new byte[] { 1, 3, 1, 2 }, disarms.Select(d => d.State));
        }

        [Fact]
        public void SprayIsDrawnAfterOneSecondUnlessInterrupted()
        {
            Start();
            var sprays = Listen(Engine.GetTrigger<SprayTrigger>().Listener);

            Dispatch(new SprayAction(1, 1, new Position(1, 0, 1)));
            Step(1.1);
            // Spray works the same way: the first spray is drawn, and the second is cut off by a
            // state-2 action, so only one spray at z = 1 remains.
            Dispatch(new SprayAction(1, 1, new Position(1, 0, 1)), new SprayAction(1, 2, new Position(2, 0, 2)));
            Step(1.1);

            Assert.Equal((1, 1f), (World.Sprays.Single().Emitter, World.Sprays.Single().Position.z));
            Assert.Equal(new byte[] { 1, 3, 1, 2 }, sprays.Select(s => s.State));
        }

        [Fact]
        public void MeleeHitsWithTheDefaultMeleeDamage()
        {
            Start();
            var hits = Listen(Engine.GetTrigger<ProjectileTrigger>().Listener);

            // A melee on oneself produces no hit, so only the 25-damage hit on actor 2 is heard.
            Dispatch(new MeleeAction(1, 2), new MeleeAction(1, 1));

            Assert.Equal(75, Actor(2).Health);
            Assert.Equal((1, 2, 25), (hits.Single().Emitter, hits.Single().Target, hits.Single().Health));
        }

        [Fact]
        public void ABufferCostsOneRoundAndItsPelletsCanKill()
        {
            Start();
            var hits = Listen(Engine.GetTrigger<ProjectileTrigger>().Listener);
            var kills = Listen(Engine.GetTrigger<KillTrigger>().Listener);
            Dispatch(new TakeAction(1, "i1"));
            Actor(2).Health = 40;

            // Two pellets spend one round (2 → 1), and each deals 20, so 40 health reaches 0 and
            // the kill names the pistol.
            Dispatch(Shot(1, 2, 2));
            Assert.Equal(1, Actor(1).ActiveWeapon.CurrentClipSize);
            Assert.Equal(new[] { 20, 20 }, hits.Select(h => h.Health));
            Assert.Equal((1, 2, "i1"), (kills.Single().Killer, kills.Single().Target, kills.Single().Item.Id));

            // The first of these shots still spends the last round, but neither shot adds a hit;
            // damage totals 40 and there is one kill.
            Dispatch(Shot(1, 2), Shot(1, 2));
            Assert.Equal(0, Actor(1).ActiveWeapon.CurrentClipSize);
            Assert.Equal(2, hits.Count);
            Assert.Equal((40, 1), (Tracker.Instance.Get(1, TrackerColumns.Damage), Tracker.Instance.Get(1, TrackerColumns.Kill)));
        }

        [Fact]
        public void ABufferWithAnEmptyClipFiresNoPellet()
        {
            Start();
            var hits = Listen(Engine.GetTrigger<ProjectileTrigger>().Listener);
            Dispatch(new TakeAction(1, "i1"));
            Actor(1).ActiveWeapon.CurrentClipSize = 0;

            // With an empty clip, none of the three pellets fires and no hit is reported.
            Dispatch(Shot(1, 2, 3));

            Assert.Empty(hits);
            Assert.Equal(100, Actor(2).Health);
        }

        [Fact]
        public void ShotsFallOffBeyondTheEfficientDistanceAndMissBeyondRange()
        {
            Start();
            var hits = Listen(Engine.GetTrigger<ProjectileTrigger>().Listener);
            Dispatch(new TakeAction(1, "i1"));

            MoveTo(2, 40);
            Dispatch(Shot(1, 2));
            MoveTo(2, 60);
            Dispatch(Shot(1, 2));

            // At 40 units the damage falls from 20 to 15, so health is 85. At 60 units the shot is
            // out of range but is still reported as a hit of 0.
            Assert.Equal(new[] { 15, 0 }, hits.Select(h => h.Health));
            Assert.Equal(85, Actor(2).Health);
        }

        [Fact]
        public void KillForcesDeathAndReportsItOnce()
        {
            Start();
            var kills = Listen(Engine.GetTrigger<KillTrigger>().Listener);
            Actor(2).Armor = 30;

            // Armor does not stop a forced death. The second KillAction is ignored, so only the
            // disconnect kill is reported.
            Dispatch(new KillAction(2, KillTrigger.KillTriggerArgs.KillerDisconnect), new KillAction(2, 1));

            Assert.True(Actor(2).Health <= 0);
            Assert.Equal(KillTrigger.KillTriggerArgs.KillerDisconnect, kills.Single().Killer);
        }

        [Fact]
        public void WaveReplacesTheGroundItems()
        {
            Start();

            // A null wave comes first; the second wave then leaves only j1 on the ground, with its
            // clip of 2.
            Dispatch(new WaveAction(null), new WaveAction(Hive.SpawnWaves[1]));

            Assert.Equal(new[] { "j1" }, World.Items.Select(i => i.Id));
            Assert.Equal(2, World.Items[0].CurrentClipSize);
        }

        [Fact]
        public void AnItemOfTheSecondWaveCanBeTaken()
        {
            Start();
            var takes = Listen(Engine.GetTrigger<TakeTrigger>().Listener);

            // An item placed by the second wave is takeable like a spawn item, and taking it
            // empties the ground.
            Dispatch(new WaveAction(Hive.SpawnWaves[1]), new TakeAction(1, "j1"));

            Assert.Equal(TakeReducer.ResultApply, takes.Single().Result);
            Assert.Empty(World.Items);
        }
    }
}
