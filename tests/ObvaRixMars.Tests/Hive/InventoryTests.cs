using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Behaviours.Views.Inventory;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Packets.Items;
using ObvaRix.Mars.Tests.Client;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.HiveWire
{
    /// <summary>
    /// Taps on the inventory screen's cells and doll reach the realtime server as the sends that
    /// the hive's UI makes of them.
    /// </summary>
    public class InventoryTests : ClientTest
    {
        [Fact]
        public void DroppingTheMedkitFromItsCellSendsTheDrop()
        {
            using (var scene = new HiveScene().Joined())
            {
                OpenWithMedkit(scene);
                TapMedkitCell(scene, "dropButton");

                Assert.Equal(new[] {"i4"}, scene.Sent(Codes.Drop).GetBytesAs<Drop>().ItemIds);
            }
        }

        [Fact]
        public void UsingTheMedkitThenItsDollSlotEquipsIt()
        {
            using (var scene = new HiveScene().Joined())
            {
                OpenWithMedkit(scene);
                TapMedkitCell(scene, "actionButton");
                Click(Field<Button>(Inventory(scene).GetComponentInChildren<InventoryDollBehaviour>(), "consumableButton"));

                var equip = scene.Sent(Codes.Equip).GetBytesAs<Equip>();
                Assert.Equal("i4", equip.ItemId);
                Assert.Equal(6, equip.Doll);
            }
        }

        [Fact]
        public void TappingTheMedkitFormulaStartsItsAssembly()
        {
            using (var scene = new HiveScene().Joined())
            {
                OpenWithMedkit(scene);
                Click(Field<Button>(FirstCell(scene, "rootAssembleListLayout").GetComponent<AssembleListItemBehaviour>(), "actionButton"));

                var assemble = scene.Sent(Codes.Assemble).GetBytesAs<Assemble>();
                Assert.Equal("f2", assemble.FormulaId);
                Assert.Equal(Assemble.Start, assemble.State);
            }
        }

        /// <summary>
        /// Once an actor is rendered the hive is initialized (as HiveBehaviour does); the player
        /// opens the inventory holding the medkit, and its cells start.
        /// </summary>
        private static void OpenWithMedkit(HiveScene scene)
        {
            scene.Spawn();
            scene.Ui.Initialize();
            Click(Field<Button>(scene.Ui, "inventoryButton"));
            PlayerLoop.Step(PlayerLoop.DefaultDelta);
        }

        private static Transform FirstCell(HiveScene scene, string list)
        {
            return Field<GameObject>(Inventory(scene), list).transform.GetChild(0);
        }

        /// <summary>
        /// A tap on the medkit's cell shows its buttons; then one of them is tapped.
        /// </summary>
        private static void TapMedkitCell(HiveScene scene, string button)
        {
            var cell = FirstCell(scene, "rootInventoryListLayout");
            Click(cell.GetComponent<Button>());
            Click(Field<Button>(cell.GetComponent<InventoryListItemBehaviour>(), button));
        }

        private static InventoryBehaviour Inventory(HiveScene scene)
        {
            return scene.Root.GetComponent<InventoryBehaviour>();
        }
    }
}
