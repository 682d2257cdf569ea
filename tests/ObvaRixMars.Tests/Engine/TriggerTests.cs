/*
 * Checks triggers that the engine's loop raises over time rather than in direct answer to one
 * action: death and its loot, stage changes with zone damage, and the round's start and end. Each
 * test starts with loopTriggers set and moves time with Step or StepUntil.
 */
using System.Linq;
using ObvaRix.Mars.Engine.Analytics;
using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Projectiles;
using ObvaRix.Mars.Engine.Models.World;
using Xunit;

namespace ObvaRix.Mars.Tests.Engine
{
    [Collection("PlayerLoop")]
    public class TriggerTests : EngineTest
    {
        [Fact]
        public void DeathDropsTheInventoryAndScattersLootByTheKillersIncome()
        {
            Start(loopTriggers: true);
            var deaths = Listen(Engine.GetTrigger<DeathTrigger>().Listener);
            Dispatch(new TakeAction(1, "i6"), new TakeAction(2, "i1"));
            // Actor 2 hits actor 1 twice with pistol i1 at 20 per hit, which produces the income
            // of 40 the loot rule reads.
            Dispatch(new ProjectileAction(2, 1, new Projectile(Projectile.Melee, 1, 0f)), new ProjectileAction(2, 1, new Projectile(Projectile.Melee, 1, 0f)));

            Dispatch(new KillAction(1, 2));
            Step(0.3);

            Assert.Equal(new byte[] { 1 }, deaths);
            Assert.Equal(2, Kills.Instance.KillerOf(1));
            // Actor 1's own inventory, the throwable i6, goes into a single death box apart from
            // the scattered loot.
            Assert.Equal("i6", World.Boxes.Single().Items.Single().Id);
            // Income 40 at factor 1 and drop value 10 gives four armor items, capped at two.
            var loot = World.Items.Where(i => DynamicItems.IsDynamic(i.Id)).ToList();
            Assert.Equal(2, loot.Count);
            Assert.All(loot, item =>
            {
                Assert.Equal(10, item.DynamicDef.Armor);
                Assert.True(Position.Distance(item.Orientation.Position, new Position(0, 0, 0)) <= 3.6f);
            });
        }

        [Fact]
        public void StageStartsAndTheZoneHurtsWhoeverIsOutside()
        {
            // Starting at 122, just past s2's starts_after of 121, lets the first steps start s2.
            // Actor 2 at 300 is outside s2's radius-100 circle around x 100 and loses s2's damage
            // of 10.
            Start(122, true);
            var stages = Listen(Engine.GetTrigger<StageTrigger>().Listener);
            var squeezes = Listen(Engine.GetTrigger<SqueezeTrigger>().Listener);
            MoveTo(2, 300);

            Step(0.5);

            Assert.Equal(("s2", StageTrigger.StageTriggerArgs.StateStart), (stages.Single().Stage.Id, stages.Single().State));
            var hurt = squeezes.Single(s => s.SqueezeDamage > 0);
            Assert.Equal(new byte[] { 2 }, hurt.SqueezeIdentities);
            Assert.Equal((100f, 100f), (hurt.Center.x, hurt.Radius));
            Assert.Equal((100, 90), (Actor(1).Health, Actor(2).Health));
        }

        [Fact]
        public void RoundStartsOnTimeAndEndsWithTheLastSurvivorOrTheDeadline()
        {
            // Starting at -2 leaves two seconds before the start, so half a second brings no start
            // yet.
            Start(-2, true);
            var starts = Listen(Engine.GetTrigger<StartTrigger>().Listener);
            var ends = Listen(Engine.GetTrigger<EndTrigger>().Listener);

            Step(0.5);
            Assert.Empty(starts);
            StepUntil(() => starts.Count > 0);
            // Once actor 2 is killed by actor 1, the end reports 1, the survivor.
            Dispatch(new KillAction(2, 1));
            Step(0.5);

            Assert.Single(starts);
            Assert.Equal(new byte[] { 1 }, ends);

            // A fresh match at 300, past s2's ends_after of 240, ends within half a second with 0
            // as the reported value.
            Start(300, true);
            ends = Listen(Engine.GetTrigger<EndTrigger>().Listener);
            Step(0.5);
            Assert.Equal(new byte[] { 0 }, ends);
        }
    }
}
