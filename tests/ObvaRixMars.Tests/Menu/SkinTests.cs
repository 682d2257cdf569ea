/*
 * Exercises the customization screen: a list of skins of one kind, a mannequin that previews the
 * picked skin, and a buy button for skins the player lacks. The constructor wires the mannequin to
 * the list and the buy button before activating it, then chooses the body kind. That choice is
 * what fills the list. Tests pick tiles, check which body object is active, and read the saved
 * skin from the player data after saving preferences.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Scenes.Menu.Customization;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Player;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Menu
{
    /// <summary>
    /// The customization screen: the skins of a kind, previewed on the mannequin, bought for hard
    /// and worn.
    /// </summary>
    public class SkinTests : MenuTest
    {
        private readonly ManikinCustomizationManagerBehaviour manikin;
        private readonly BuySkinButtonBehaviour buy;
        private readonly SkinsCollectionBehaviour list;

        public SkinTests()
        {
            // The list and the buy button exist before the mannequin, because the mannequin is
            // created with references to both.
            list = Build<SkinsCollectionBehaviour>(("itemSkinPrefab", Prefab<SkinItemBehaviour>()));
            buy = Build<BuySkinButtonBehaviour>();
            manikin = Create<ManikinCustomizationManagerBehaviour>(("initializeAsLocal", true), ("skinsCollectionBehaviour", list), ("buySkinButtonBehaviour", buy));
            // Legs objects are set before Activate: one child per LegsSkin value, named after that
            // value.
            manikin.Set("legsObjects", Enum.GetValues(typeof(LegsSkin)).Cast<object>().Select(x => Child(manikin.transform, x.ToString())).ToArray());
            // The mannequin is activated only once all its references are set.
            Activate(manikin);
            // Choosing the Body kind is what makes the list show the body skins.
            Build<SkinsButtonBehaviour>(("typeSkinsButton", SkinType.Body));
        }

        private SkinItemBehaviour Tile(string name)
        {
            // The skin name comes from each tile's SkinDef, and Single fails if no tile or more
            // than one tile has that name.
            return list.GetComponentsInChildren<SkinItemBehaviour>().Single(x => Field<SkinDef>(x, "skin").Name == name);
        }

        private GameObject Body(BodySkin skin)
        {
            // The body object is taken by position in bodyesObjects, so this relies on the array
            // order matching the BodySkin values.
            return Field<Array>(manikin, "bodyesObjects").Cast<object>().Select(x => Field<GameObject>(x, "BodyesObject"))
                .ElementAt((int) skin);
        }

        [Fact]
        public void ASkinOfTheChosenKindIsPreviewedAndWorn()
        {
            // Three body skins are listed.
            Assert.True(RunUntil(() => list.GetComponentsInChildren<SkinItemBehaviour>().Length == 3));
            // Jacket1 shows the gold icon, and its preview below brings up the buy button: it is
            // not owned.
            Assert.True(Field<Image>(Tile("Jacket1"), "goldIconImage").gameObject.activeSelf);

            Tile("Jacket1").ClickOnSkin();
            Assert.True(Body(BodySkin.Jacket1).activeSelf);
            Assert.True(Field<GameObject>(buy, "allBuyButton").activeSelf);
            // Picking the owned Shirt1 swaps the mannequin to it, hides the buy button and marks
            // the tile as selected.
            Tile("Shirt1").ClickOnSkin();
            Assert.False(Body(BodySkin.Jacket1).activeSelf);
            Assert.True(Body(BodySkin.Shirt1).activeSelf);
            Assert.False(Field<GameObject>(buy, "allBuyButton").activeSelf);
            Assert.True(Field<Image>(Tile("Shirt1"), "selectedImage").gameObject.activeSelf);

            // Previewing Jacket1 again and then saving still stores Shirt1, so an unowned skin
            // only previews and is not saved as worn.
            Tile("Jacket1").ClickOnSkin();
            PlayerPreferencesManager.Instance.SavePlayerPreferences();
            Wait(0.5);
            Assert.Equal("Shirt1", (string) Player.Data["bodySkin"]);
        }

        [Fact]
        public void ASkinIsBoughtForHardAndThenWorn()
        {
            SetBalance("hard", 100);
            Assert.True(RunUntil(() => list.GetComponentsInChildren<SkinItemBehaviour>().Length == 3));
            // Shirt2 must be selected first, since the buy button buys the previewed skin.
            Tile("Shirt2").ClickOnSkin();

            Click(Field<Button>(buy, "buyButton"));

            // Shirt2 costs 50 hard: 100 becomes 50. Afterwards it is usable, the buy button hides,
            // and saving stores it as worn.
            Assert.True(RunUntil(() => MetaManager.Instance.MetaData.Hard == 50));
            Assert.True(CustomizationManager.Instance.IsCanUseSkin("Shirt2"));
            Assert.False(Field<GameObject>(buy, "allBuyButton").activeSelf);
            PlayerPreferencesManager.Instance.SavePlayerPreferences();
            Assert.True(RunUntil(() => (string) Player.Data["bodySkin"] == "Shirt2"));
        }
    }
}
