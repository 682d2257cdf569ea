/*
 * Round-trips game models through AsCompact and FromCompact and reads the settings fixture,
 * checking that nested items, dynamic loot, sprays and packet payloads come back with their
 * values.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using Xunit;

namespace ObvaRix.Mars.Tests.Models
{
    public class SerializationTests
    {
        [Fact]
        public void WorldRoundTripsCompact()
        {
            // The inflated world gets an item with clip 3 that is both in the inventory and on the
            // doll, a health drop at (1, 2, 3) and a spray at (4, 5, 6).
            var world = WorldDefines.Inflate(Fixtures.Hive(), Fixtures.Settings(), 1000);
            world.Actors[0].Inventory.Add(new Item { Id = "i1", CurrentClipSize = 3 });
            world.Actors[0].Doll.Add(new DollItem { DollType = 1, Item = world.Actors[0].Inventory[0] });
            world.Items.Add(DynamicItems.Health(20, new Position(1, 2, 3)));
            world.Sprays = new List<SprayDraw> { new SprayDraw("sp", 2, new Position(4, 5, 6)) };

            var copy = world.AsCompact().FromCompact<World>();

            Assert.Equal(1000, copy.CreatedAt);
            // The doll's item comes back with its id and clip size.
            Assert.Equal(("i1", 3), (copy.Actors[0].Doll[0].Item.Id, copy.Actors[0].Doll[0].Item.CurrentClipSize));
            // Item order is kept, so the health drop added last is still last.
            Assert.Equal(world.Items.Select(i => i.Id), copy.Items.Select(i => i.Id));
            var loot = copy.Items.Last();
            // The drop keeps its health of 20 and its z of 3.
            Assert.Equal((20, 3f), (loot.DynamicDef.Health, loot.Orientation.Position.z));
            Assert.Equal(5f, copy.Sprays[0].Position.y);
        }

        [Fact]
        public void IdentityCarriesItsPayload()
        {
            var sent = new Orientation(new Position(1, 2, 3), Rotation.Zero, Orientation.Types.Move | Orientation.Types.IsAim);

            // The orientation becomes the payload of an Identity for sender 7, and the whole
            // Identity is round-tripped before the payload is read back.
            var identity = Identity.New(7, Codes.Orientation, sent).AsCompact().FromCompact<Identity>();
            var orientation = identity.GetBytesAs<Orientation>();

            Assert.Equal((7, Codes.Orientation), (identity.Who, identity.PayloadType));
            // Rotation.Zero comes back with w equal to 1.
            Assert.Equal((1f, 2f, 3f, 1f), (orientation.Position.x, orientation.Position.y, orientation.Position.z, orientation.Rotation.w));
            Assert.Equal(sent.TypeFlags, orientation.TypeFlags);
        }

        [Fact]
        public void SettingsReadFromJsonThroughPrivateConstructors()
        {
            var settings = Fixtures.Settings();

            Assert.Equal((100, 100, 4), (settings.DefaultActorDef.Health, settings.DefaultActorDef.MaxArmor, settings.DefaultActorDef.InventorySize));
            Assert.Equal(25f, settings.FindEffect(1).Value);
            // A missing effect id gives null rather than throwing.
            Assert.Null(settings.FindEffect(9));
            // The first drop rule's value parses into 10 and 11.
            Assert.Equal(new[] { 10, 11 }, settings.DynamicRules.Rules[0].ParseDropValue());
            Assert.Equal(3, settings.Items.First(i => i.Id == "2000").StackSize);
        }
    }
}
