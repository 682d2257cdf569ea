/*
 * Checks Db lookups built from the hive and settings fixtures.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaRix.Mars.Engine.Models.Commons;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World.Hive;
using Xunit;

namespace ObvaRix.Mars.Tests.Models
{
    public class DbTests
    {
        private static Db NewDb()
        {
            // Each test gets a new Db from new fixtures, so no state is shared.
            return new Db(Fixtures.Hive(), Fixtures.Settings());
        }

        [Fact]
        public void FindItemDefByAssembleInstanceDynamicOrUnknownId()
        {
            var db = NewDb();

            // Assemble ids resolve to their definition, a malformed one to null, instance id i4 to
            // definition 2000, and an unknown id to null.
            Assert.Equal("100", db.FindItemDef(new AssembleIds("100").ToString()).Id);
            Assert.Equal("1100", db.FindItemDef(db.SettingsDef.DefaultMlee).Id);
            Assert.Null(db.FindItemDef("__wx_assemble:broken"));
            Assert.Equal("2000", db.FindItemDef("i4").Id);
            Assert.Null(db.FindItemDef("unknown"));
            // A dynamic armor item resolves to a definition that carries the armor value given,
            // here 30.
            Assert.Equal(30, db.FindItemDef(DynamicItems.Armor(30, new Position(0, 0, 0))).Armor);
        }

        [Fact]
        public void FetchActorFormulasAddsTheConsumable()
        {
            var formulas = NewDb().FetchActorFormulas(1);

            // Actor 1 gets formulas f1 and f2, and the second one outputs two of definition 2000.
            Assert.Equal(new[] { "f1", "f2" }, formulas.Select(f => f.Id));
            Assert.Equal("100", formulas[0].OutputItemDefId);
            Assert.Equal(("2000", 2), (formulas[1].OutputItemDefId, formulas[1].Count));
        }

        [Fact]
        public void CurrentItemStackSizeCountsItemsOfTheDefinition()
        {
            var db = NewDb();
            var medkit = db.FindItemDef("i4");
            var inventory = new List<Item> { new Item { Id = "i4" }, new Item { Id = "i1" }, new Item { Id = new AssembleIds("2000").ToString() } };

            // Both i4 and the assemble id of 2000 count towards definition 2000, so the result is
            // 2; i1 does not. A null inventory gives 0.
            Assert.Equal(2, db.CurrentItemStackSize(medkit, inventory));
            Assert.Equal(0, db.CurrentItemStackSize(medkit, null));
            Assert.True(inventory[0].Stackable(db));
            Assert.False(inventory[1].Stackable(db));
        }
    }
}
