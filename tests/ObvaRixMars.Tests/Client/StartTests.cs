/*
 * Tests the whole start by building the Root scene and then pumping the program with RunUntil
 * until the menu scene or a popup shows. Afterwards they compare the managers' state with what the
 * test server holds in ServerStore. The setup before Build decides each case: a fresh user, a
 * stored account, a cached config, an account the server does not know, a refused version, or an
 * unreachable server.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Player;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Storage;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Client
{
    /// <summary>
    /// The program's start: the Root scene checks the version, signs in, loads the config, the player
    /// and the skins, then the shop, and opens the menu; a failed start ends in a popup.
    /// </summary>
    public class StartTests : ClientTest
    {
        [Fact]
        public void TheStartSignsInLoadsThePlayerAndOpensTheMenu()
        {
            var players = ServerStore.Players.Count;

            RootScene.Build();

            Assert.True(RunUntil(() => SceneActive(WxScene.Menu)));
            // Exactly one player was added, so the start signed up one new user and stored no
            // other.
            Assert.Equal(players + 1, ServerStore.Players.Count);
            var player = ServerStore.Players.Single(x => x.Token == AuthorizationManager.Instance.CurrentAccount.Token);
            Assert.Equal((long) player.Data["soft"], MetaManager.Instance.MetaData.Soft);
            Assert.Equal(MetaSettings.Settings.Items.Count(), ServerStore.Config["items"].AsArray().Count);
            Assert.NotEmpty(CustomizationManager.Instance.GetAvalibleSkins);
            // The shop may still be loading when the menu is already active, so the offers get
            // their own wait.
            Assert.True(RunUntil(() => ShopManager.Instance.ShopData.Offers != null));
            Assert.NotEmpty(ShopManager.Instance.ShopData.Items);
        }

        [Fact]
        public void AStoredAccountIsUsedWithoutSigningInAgain()
        {
            // Authorizing first leaves an account for the start to reuse. The unchanged player
            // count shows it signed in with it instead of signing up again.
            var account = Await(AuthorizationManager.Instance.Authorize());
            var players = ServerStore.Players.Count;

            RootScene.Build();

            Assert.True(RunUntil(() => SceneActive(WxScene.Menu)));
            Assert.Equal(players, ServerStore.Players.Count);
            Assert.Equal(account.Token, AuthorizationManager.Instance.CurrentAccount.Token);
        }

        [Fact]
        public void AnUnchangedConfigIsTakenFromTheCache()
        {
            var account = Await(AuthorizationManager.Instance.Authorize());
            Await(MetaSettings.InitDataAsync(account));
            var cached = PlayerPrefs.GetString("meta_config");
            // Puts a 1 in front of the cached value: if the server's value is 20, the cache now
            // says 120. Loading 120 proves that the cached copy was used.
            PlayerPrefs.SetString("meta_config", cached.Replace("\"costForChangeNickname\":", "\"costForChangeNickname\":1"));

            Await(MetaSettings.InitDataAsync(account));

            Assert.Equal(int.Parse("1" + ServerStore.Config["common"]["costForChangeNickname"]),
                MetaSettings.Settings.CommonSettings.CostForChangeNickname);
        }

        [Fact]
        public void AnAccountTheServerDoesNotKnowIsReplacedByANewUser()
        {
            PrefsStorage.Instance.Account = Json.FromJson<Account>("{\"id\":\"gone\",\"token\":\"gone\"}");

            RootScene.Build();

            Assert.True(RunUntil(() => OpenPopup("Not found your user") != null));
            // Choosing "Create new user" replaces the unknown account. The menu then opens with a
            // different token.
            ClickPopup("Not found your user", "Create new user");
            Assert.True(RunUntil(() => SceneActive(WxScene.Menu)));
            Assert.NotEqual("gone", AuthorizationManager.Instance.CurrentAccount.Token);
        }

        [Fact]
        public void ARefusedVersionAsksForAnUpdate()
        {
            // This server is started with a client version that makes it refuse this client, so
            // the start stops at the update popup.
            StartOwnServer("--ClientVersion=0.0.1");

            RootScene.Build();

            Assert.True(RunUntil(() => OpenPopup("You need to update the game") != null));
            Assert.False(SceneActive(WxScene.Menu));
        }

        [Fact]
        public void ThreeFailedStartsShowTheConnectionPopup()
        {
            // Nothing is expected to answer on port 9, so every start attempt fails and no account
            // is ever stored.
            Servers.Instance.Setup("http://127.0.0.1:9");

            RootScene.Build();

            Assert.True(RunUntil(() => OpenPopup("CONNECTION PROBLEM") != null));
            Assert.Null(PrefsStorage.Instance.Account);
        }
    }
}
