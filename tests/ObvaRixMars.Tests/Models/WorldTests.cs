/*
 * Checks the World model built by WorldDefines.Inflate from the fixtures: actors and first-wave
 * items at creation, what Occlude lets a player see, wave and stage lookups at their exact time
 * bounds, and how ShiftReady moves the start.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;
using Xunit;

namespace ObvaRix.Mars.Tests.Models
{
    public class WorldTests
    {
        private static World NewWorld(long createdAt = 0)
        {
            return WorldDefines.Inflate(Fixtures.Hive(), Fixtures.Settings(), createdAt);
        }

        private static Actor At(byte identity, float x, int health = 100)
        {
            // Each test actor stands on the x axis at the given distance from the origin, with 100
            // health unless a value is given.
            return new Actor { Identity = identity, Health = health, Orientation = new Position(x, 0, 0).AsOrientation() };
        }

        [Fact]
        public void InflateBuildsActorsAndFirstWaveItems()
        {
            var world = NewWorld(1000);

            Assert.Equal(1000, world.CreatedAt);
            // The start is 5000 ms after creation: 1000 plus 5000 gives 6000.
            Assert.Equal(6000, world.StartsAt());
            Assert.Equal(new byte[] { 1, 2 }, world.Actors.Select(a => a.Identity));
            Assert.All(world.Actors, a => Assert.Equal((100, 0, 100), (a.Health, a.Armor, a.MaxArmor)));
            // Actors 1 and 2 are created with full health and no armor, and the first wave puts
            // seven items in the world.
            Assert.Equal(7, world.Items.Count);
            var pistol = world.FindItem("i1") as WorldItem;
            Assert.Equal(2, pistol.CurrentClipSize);
            Assert.Equal(1f, pistol.Orientation.Position.z);
            Assert.Empty(world.Boxes);
        }

        [Fact]
        public void OccludeKeepsWhatThePlayerMaySee()
        {
            var world = NewWorld();
            // Actor 1 is dead, actor 2 is far away, 3 is near and alive, 4 is beyond 50, and 5 is
            // near but dead.
            world.Actors = new List<Actor> { At(1, 0, 0), At(2, 900), At(3, 10), At(4, 90), At(5, 10, 0) };
            world.Actors[0].Orientation = null;
            world.Boxes.Add(new DropBox { Id = "full", Orientation = new Position(2, 0, 0).AsOrientation(), Items = new List<Item> { new Item { Id = "x" } } });
            world.Boxes.Add(new DropBox { Id = "empty", Orientation = new Position(2, 0, 0).AsOrientation(), Items = new List<Item>() });
            // Only the box that is near and not empty stays; the empty box and the one at exactly
            // 50 are dropped.
            world.Boxes.Add(new DropBox { Id = "far", Orientation = new Position(50, 0, 0).AsOrientation(), Items = new List<Item> { new Item { Id = "y" } } });
            world.Effects.Add(new Effect { Id = 1, Identity = 3, CreatedAt = 1000 });
            // Both effects share id 1 but belong to actors 3 and 4; only actor 3's stays, because
            // actor 4 is not seen.
            world.Effects.Add(new Effect { Id = 1, Identity = 4, CreatedAt = 1000 });

            var seen = world.Occlude(new OccludeArgs(new Position(0, 0, 0), 50, 3, 1, 2, null, 2500));

            // Own actor although dead and without orientation, the ally at any distance, others
            // alive and within Distance.
            Assert.Equal(new byte[] { 1, 2, 3 }, seen.Actors.Select(a => a.Identity));
            Assert.Equal(new[] { "i1", "i2", "i3", "i4" }, seen.Items.Select(i => i.Id));
            Assert.Equal(new[] { "full" }, seen.Boxes.Select(b => b.Id));
            var effect = Assert.Single(seen.Effects);
            // The effect was created at 1000 and the query time is 2500, and the kept effect
            // reports EndsAfter 1500.
            Assert.Equal((3, 1500L), (effect.Identity, effect.EndsAfter));

            // With a list holding only actor 3, the result is the own actor and actor 3, and the
            // far ally is left out.
            var listed = world.Occlude(new OccludeArgs(new Position(0, 0, 0), 50, 3, 1, 2, new List<byte> { 3 }, 2500));
            Assert.Equal(new byte[] { 1, 3 }, listed.Actors.Select(a => a.Identity));
        }

        [Theory]
        [InlineData(0, "w1", "w2", "s1", "s2", null)]
        [InlineData(34999, "w1", "w2", "s1", "s2", null)]
        [InlineData(35000, "w2", null, "s1", "s2", null)]
        [InlineData(125999, "w2", null, "s1", "s2", null)]
        [InlineData(126000, "w2", null, "s2", null, "s1")]
        [InlineData(246000, "w2", null, null, null, null)]
        public void WavesAndStagesAtTheirBounds(long now, string wave, string nextWave, string stage, string nextStage, string previousStage)
        {
            // Starts at 5000 ms: waves at 0 and 30 s, stages 0..120 s and 121..240 s.
            var world = NewWorld();

            // With the start at 5000, wave 2 begins at 35000 and stage 2 at 126000 (5000 plus 121
            // s). At 246000, which is after 240 s, there is no stage, next stage or previous
            // stage.
            Assert.Equal(wave, world.ActiveWave(now)?.Id);
            Assert.Equal(nextWave, world.NextWave(now)?.Id);
            Assert.Equal(stage, world.ActiveStage(now)?.Id);
            Assert.Equal(nextStage, world.NextStageDef(now)?.Id);
            Assert.Equal(previousStage, world.PreviousStageDef(now)?.Id);
        }

        [Fact]
        public void ShiftReadyMovesTheStart()
        {
            var world = NewWorld(1000);

            // Before the start, ShiftReady(3000, 2000) sets the start to 2000 plus 3000, which is
            // 5000, so CreatedAt becomes 0 and 3000 ms remain.
            world.ShiftReady(3000, 2000);

            Assert.Equal(0, world.CreatedAt);
            Assert.Equal(3000, world.StartsAfter(2000));

            // Once started, the start is pushed readyDelay later.
            world.ShiftReady(3000, 9000);
            Assert.Equal(3000, world.CreatedAt);
        }
    }
}
