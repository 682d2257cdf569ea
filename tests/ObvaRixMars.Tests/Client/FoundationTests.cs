using System;
using System.Linq;
using System.Text;
using UnityPlayer;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Net.Http.Requests.Players;
using ObvaRix.Mars.Net.Http.Requests.Players.Cards;
using ObvaRix.Mars.Net.Http.Requests.Util;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Client
{
    /// <summary>
    /// The client's own rules that every job rests on: requests, their execution, JSON, the player's
    /// data, what is kept in the player's prefs, and the screens' navigation.
    /// </summary>
    public class FoundationTests : ClientTest
    {
        private static Account SignedIn(string token)
        {
            return Json.FromJson<Account>("{\"id\":\"p1\",\"token\":\"" + token + "\",\"type\":\"Anonymous\"}");
        }

        [Fact]
        public void RequestsTakeTheirPathQueryAndAuthorizationFromTheirAttributes()
        {
            using (var listener = new LoopbackListener(200, "{}"))
            {
                Servers.Instance.Setup(listener.Address);
                AuthorizationManager.Instance.CurrentAccount = SignedIn("secret");

                Await(Executor.Execute(new GetCardUpdateRequest("101001")));
                Assert.Equal("GET", listener.LastRequest.HttpMethod);
                Assert.Equal("/player/card/101001/upgrade", listener.LastRequest.Url.AbsolutePath);
                Assert.Equal("Bearer secret", listener.LastRequest.Headers["Authorization"]);

                Await(Executor.Execute(new GetFindMatchRequest(4000, 0, 8000, 0, 16, 4, MatchMode.Duo, "party1")));
                Assert.Equal("/match/find", listener.LastRequest.Url.AbsolutePath);
                Assert.Equal("startTime=4000&searchTime=8000&maxPlayers=16&minPlayers=4&mode=duo&partyId=party1",
                    listener.LastRequest.Url.Query.TrimStart('?'));

                Await(Executor.Execute(new GetVersionRequest("0.10.4-104")));
                Assert.Null(listener.LastRequest.Headers["Authorization"]);
                Assert.Equal("version=0.10.4-104", listener.LastRequest.Url.Query.TrimStart('?'));
            }
        }

        [Theory]
        [InlineData(200, true)]
        [InlineData(202, true)]
        [InlineData(304, true)]
        [InlineData(404, false)]
        [InlineData(500, false)]
        public void ExecutorSucceedsOnlyOn200And202And304(int status, bool success)
        {
            var body = status == 304 ? "" : "{\"name\":\"NotFoundError\"}";
            using (var listener = new LoopbackListener(status, body))
            {
                Servers.Instance.Setup(listener.Address);
                var execution = Executor.Execute(new GetVersionRequest("1"), false);
                if (success)
                {
                    Assert.Equal(body, Encoding.UTF8.GetString(Await(execution).Bytes));
                    return;
                }

                var error = Assert.Throws<HttpException>(() => Await(execution));
                Assert.Equal(status, error.Code);
                Assert.False(error.IsNetworkError);
                Assert.Equal("NotFoundError", error.GetErrorMessage().Name);
            }
        }

        [Fact]
        public void JsonFillsPrivateSettersAndLeavesNullsOut()
        {
            var offer = Json.FromJson<OfferDef>("{\"name\":\"pack\",\"cost\":5,\"currency\":\"hard\",\"timeLeft\":10}");
            Assert.Equal("pack", offer.Name);
            Assert.Equal(Currency.Hard, offer.Currency);
            Assert.Equal(10, offer.TimeLeft);

            Assert.Equal("{\"b\":1}", Json.AsJsonStringUnsafe(new {a = (string) null, b = 1}));
        }

        [Fact]
        public void PlayerReplyUpdatesMetaDataAndKeepsTheNextBoxWhenTheReplyHasNone()
        {
            var account = Await(AuthorizationManager.Instance.Authorize());
            Await(MetaSettings.InitDataAsync(account));
            var metaData = MetaManager.Instance.MetaData;
            var player = Await(MetaManager.Instance.InitDataAsync(account)).PlayerMetaData;

            Assert.Equal(player.Soft, metaData.Soft);
            Assert.Equal(player.Hard, metaData.Hard);
            Assert.Equal(player.Blueprints.Count(), metaData.Cards.Count());
            Assert.Equal(MetaSettings.GetMedkitCount(player.Equipments), metaData.AidKitCount);

            var known = metaData.NextBoxType;
            metaData.UpdateValue(Json.FromJson<BaseAuthResult>(
                "{\"player\":{\"id\":\"p1\",\"soft\":7,\"settings\":{},\"boxes\":[],\"equipments\":[],\"skins\":[]}}").PlayerMetaData);
            Assert.Equal(7, metaData.Soft);
            Assert.Equal(known, metaData.NextBoxType);
        }

        [Fact]
        public void PrefsStorageKeepsItsValuesForTheNextRun()
        {
            var prefs = PrefsStorage.Instance;
            Assert.Equal(1, prefs.SessionNumber);
            Assert.True(prefs.SoundEnabled);
            prefs.Account = SignedIn("kept");
            prefs.NextSession();
            prefs.SoundEnabled = false;
            prefs.CountShowTakeMoreDrawingsToday++;
            prefs.NotifyState.BoxNotify = new DateTime(2026, 1, 2);
            prefs.NotifyState = prefs.NotifyState;

            PlayerLoop.Reset();
            var next = (PrefsStorage) Activator.CreateInstance(typeof(PrefsStorage), true);
            Assert.Equal("kept", next.Account.Token);
            Assert.Equal(2, next.SessionNumber);
            Assert.False(next.SoundEnabled);
            Assert.Equal(1, next.CountShowTakeMoreDrawingsToday);
            Assert.Equal(new DateTime(2026, 1, 2), next.NotifyState.BoxNotify);

            next.Account = null;
            Assert.Null(next.Account);
        }

        [Fact]
        public void AnAlwaysVisibleScreenStaysShownUnderTheNextOneUntilItCloses()
        {
            var root = Activate(Create<UiNavogationItemsBehaviour>());
            var screen = Create<AlwaysVisibleNavigationItemBehaviour>(("parent", root));
            var next = Create<UiNavogationItemBehaviour>(("parent", root));
            root.AddedChild(Activate(screen));
            root.AddedChild(Activate(next));

            screen.Open();
            next.Open();
            Assert.True(screen.gameObject.activeSelf);

            screen.Close();
            Assert.False(screen.gameObject.activeSelf);
        }

        [Fact]
        public void ModelEnumsReadTheServersStrings()
        {
            Assert.Equal(BoxType.Premium2, "premium_2".GetBoxTypeFromString());
            Assert.Equal(BoxType.None, "unknown".GetBoxTypeFromString());
            Assert.Equal("fortune1", BoxType.Fortune1.GetKeyString());
            Assert.Equal(ProductType.Chest, ProductTypeExtensions.GetProductTypeFromString("chest"));
            Assert.Equal(Currency.Real, CurrencyExtensions.GetCurrencyFromString("real"));
            Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => CurrencyExtensions.GetCurrencyFromString("soft"));
            Assert.Equal(RarityToken.Legendary, RarityTokenExtensions.GetRarityItemFromString("legendary"));
            Assert.Equal(GiftType.MedKit, GiftTypeExtensions.GetTypeFromString("aidKit"));
            Assert.Equal(TokenType.MachinegunL86, TokenTypeExtensions.GetCardTypeFromString("103001"));
            Assert.True(WeaponType.All.HasFlag(TokenType.SmgUZI.GetWeaponType()));
        }
    }
}
