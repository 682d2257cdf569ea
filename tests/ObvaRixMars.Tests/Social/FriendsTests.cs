/*
 * Drives the friends screen against a server store that the tests can inspect, using several
 * signed-in accounts. Helpers create friends, outgoing and incoming requests before or after the
 * screen is built. The list is read back as rows of text, which lets assertions wait on its
 * contents while the monitor's polling refreshes it. Party tests let a friend act through As,
 * offering, confirming and starting a duo match. They end when the hive loads as a co-op match
 * holding both players.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Scenes.Menu.Friends;
using ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups;
using ObvaRix.Mars.Scenes.Menu.Friends.FriendsInformation;
using ObvaRix.Mars.Scenes.Menu.Friends.Party;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Settings.Meta;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Social
{
    /// <summary>
    /// The friends screen: the list of friends and requests kept by the monitor's polling, the news
    /// of a new request, a friend added by code, requests accepted, declined or cancelled, a friend
    /// removed; a party invite sent to a friend or got from one, and the co-op match it leads to.
    /// </summary>
    public class FriendsTests : SocialTest
    {
        /// <summary>
        /// Set by BuildFriendsScreen; Rows and Cell read it, so they can only be used after the
        /// screen is built.
        /// </summary>
        private FriendListBehaviour list;

        private static string MyCode
        {
            get { return MetaManager.Instance.MetaData.Code; }
        }

        private FriendMonitorBehaviour BuildFriendsScreen()
        {
            // Cells are 100 high and the scroll view 1000, so the test lists fit in view.
            var cell = Prefab<FriendCellBehaviour>(x => x.RectTransform.sizeDelta = new Vector2(0, 100));
            var monitor = BuildFriendMonitor();
            // The monitor is built before the list.
            list = Build<FriendListBehaviour>(("itemPrefab", cell));
            ((RectTransform) Field<ScrollRect>(list, "scrollRect").transform).sizeDelta = new Vector2(0, 1000);
            return monitor;
        }

        /// <summary>
        /// The rows of the list: a friend's name, or "sent"/"got" and the other player's name.
        /// </summary>
        private string[] Rows()
        {
            // A row is a friend's name when the cell holds a friend, otherwise it shows the sent
            // or got request. The rows therefore distinguish the same player as a friend or as a
            // request.
            return list.GetComponentsInChildren<FriendCellBehaviour>()
                .Select(x => Field<FriendCellData>(x, "cellData"))
                .Select(x => x.Friend?.UserName ?? (x.SendInvate != null
                    ? "sent " + x.SendInvate.Recipient.UserName
                    : "got " + x.GetInvate.Sender.UserName))
                .ToArray();
        }

        private FriendCellBehaviour Cell(string row)
        {
            // The row is waited for, and its index in the rows is the index of the matching cell,
            // since both come from the same child order.
            Assert.True(RunUntil(() => Rows().Contains(row)), "no row " + row);
            return list.GetComponentsInChildren<FriendCellBehaviour>()[Rows().ToList().IndexOf(row)];
        }

        private static Account Friend()
        {
            // A player asks this one, and the request is confirmed, so the returned account is
            // already a friend.
            var asking = Asking();
            Await(new GetFriendsСonfirmRequest(asking.Invite.SendInvite.Id).Execute(false));
            return asking.Player;
        }

        /// <summary>
        /// A new player whom this one asks to be friends.
        /// </summary>
        private Account Asked()
        {
            var asked = SignIn();
            // The request is sent by code, the same way the add-friend popup does it.
            Await(new GetFriendsInvitePlayerRequest(Code(asked)).Execute(false));
            return asked;
        }

        [Fact]
        public void TheListShowsFriendsAndRequestsAndANewRequestComesAsNewsToAccept()
        {
            StartMenu();
            // A friend and an outgoing request exist before the screen is built, so the first rows
            // come from the initial load.
            var friend = Friend();
            var asked = Asked();
            BuildFriendsScreen();
            var news = Build<FrendsNewsShowerBehaviour>(("newsItemPrefab", Prefab<FriendNewsViewBehaviour>()));

            Assert.True(RunUntil(() => Rows().SequenceEqual(new[] { Name(friend), "sent " + Name(asked) })));
            // This request arrives after the screen is built and must be picked up by polling.
            var asking = Asking().Player;

            // The new request shows once as a news item naming the sender, and also as a got row.
            Assert.True(RunUntil(() => news.GetComponentsInChildren<FriendNewsViewBehaviour>().Length == 1));
            var item = news.GetComponentInChildren<FriendNewsViewBehaviour>();
            Assert.Contains(Name(asking), Field<Text>(item, "bodyText").text);
            Assert.Contains("got " + Name(asking), Rows());
            // Accepting from the news item turns the got row into a friend row and adds the sender
            // to this player's friends on the server.
            Click(Field<Button>(item, "acceptButton"));
            Assert.True(RunUntil(() => Rows().Contains(Name(asking)) && !Rows().Contains("got " + Name(asking))));
            Assert.Contains(asking.Id, ServerStore.Find(Me.Id).Friends);
        }

        [Fact]
        public void AFriendIsAskedByCodeAndAWrongCodeAFriendOrARepeatIsTold()
        {
            StartMenu();
            var code = Build<InvateCodeBehaviour>();
            var popup = Popup<FriendAddPopupBehaviour>();
            var other = SignIn();
            var friend = Friend();
            // The code widget shows this player's own code.
            Assert.True(RunUntil(() => Field<Text>(code, "codeText").text == "YOUR CODE: " + MyCode));

            popup.Open();
            var input = Field<InputField>(popup, "codeInputField");
            // The code is typed in lower case and still finds the player, creating a request from
            // this player to that one.
            input.text = Code(other).ToLower();
            Click(Field<Button>(popup, "addedButton"));

            Assert.True(RunUntil(() => Field<GameObject>(popup, "invitedLayout").activeSelf));
            Assert.Contains(Name(other), Field<Text>(popup, "invitedText").text);
            Assert.Contains(ServerStore.FriendInvites, x => x.SenderId == Me.Id && x.RecipientId == other.Id);
            // A wrong code, a repeated request and a code of an existing friend each open the
            // error layout. Each error text ends with a newline and the matching message.
            foreach (var (typed, told) in new[]
            {
                ("222222", "The code is not correct"), (Code(other), "The invitation has already been sent"),
                (Code(friend), "The player is already friend")
            })
            {
                popup.Open();
                input.text = typed;
                Click(Field<Button>(popup, "addedButton"));
                Assert.True(RunUntil(() => Field<GameObject>(popup, "dontInvitedInvitedLayout").activeSelf));
                Assert.EndsWith("\n" + told, Field<Text>(popup, "errorText").text);
            }
        }

        [Fact]
        public void ARequestIsAcceptedOrDeclinedInTheList()
        {
            StartMenu();
            // Both requests exist before the screen is built, so both come in the first rows.
            var accepted = Asking().Player;
            var declined = Asking().Player;
            BuildFriendsScreen();

            Click(Field<Button>(Cell("got " + Name(accepted)), "acceptButton"));
            Click(Field<Button>(Cell("got " + Name(declined)), "declineButton"));

            // Only the accepted player remains, as a friend, and the declined request is marked
            // denied on the server.
            Assert.True(RunUntil(() => Rows().SequenceEqual(new[] { Name(accepted) })));
            Assert.Equal(new[] { accepted.Id }, ServerStore.Find(Me.Id).Friends);
            Assert.Contains(ServerStore.FriendInvites, x => x.SenderId == declined.Id && x.IsDenied);
        }

        [Fact]
        public void AFriendIsRemovedAndASentRequestCancelledAfterAYes()
        {
            StartMenu();
            var friend = Friend();
            var asked = Asked();
            BuildFriendsScreen();

            // Both removing a friend and cancelling a request need a YES in a confirmation popup.
            Click(Field<Button>(Cell(Name(friend)), "removeButton"));
            ClickPopup("REMOVE FRIEND", "YES");
            Click(Field<Button>(Cell("sent " + Name(asked)), "uninviteButton"));
            ClickPopup("CANCEL INVITATION", "YES");

            // The list empties. The friendship is gone on both sides, and the request is marked
            // cancelled.
            Assert.True(RunUntil(() => Rows().Length == 0));
            Assert.Empty(ServerStore.Find(Me.Id).Friends);
            Assert.Empty(ServerStore.Find(friend.Id).Friends);
            Assert.Contains(ServerStore.FriendInvites, x => x.RecipientId == asked.Id && x.IsCanceled);
        }

        [Fact]
        public void AFriendInvitedToAPartyAcceptsAndTheCoopMatchLoads()
        {
            StartMenu();
            var friend = Friend();
            // The waiting behaviour belongs to the monitor built with the screen.
            var waiting = Field<WaitingForFriendBehaviour>(BuildFriendsScreen(), "partyWaiterBehaviour");
            BuildSearch();

            // The friend row's add button sends a party invite and shows the waiting view naming
            // the friend.
            Click(Field<Button>(Cell(Name(friend)), "addButton"));
            Assert.True(RunUntil(() => waiting.gameObject.activeSelf));
            Assert.Contains(Name(friend), Field<Text>(waiting, "bodyText").text);
            // Acting as the friend, the test fetches the invite, confirms it into a party and
            // starts a duo match for that party.
            var invite = As(friend, () => new GetPartyInvitesRequest().Execute(false)).GetInvites.Single();
            var party = As(friend, () => Executor.Execute<PartyStatus>(new GetPartyConfirmRequest(invite.Id), false)).Party;
            As(friend, () => Executor.Execute(new GetFindMatchRequest(0, 0, 0, 0, 0, 0, MatchMode.Duo, party.Id), false));

            // The match that loads is co-op and includes the friend.
            var hive = AssertTheHiveLoadsWithMe();
            Assert.True(hive.Coop);
            Assert.Contains(hive.Actors, x => x.Id == friend.Id);
        }

        [Fact]
        public void AFriendsPartyInviteIsRefusedThenTheNextAcceptedAndTheCoopMatchLoads()
        {
            StartMenu();
            var friend = Friend();
            BuildFriendMonitor();
            BuildSearch();
            var popup = Popup<GroupInvitePopupBehaviour>();
            Build<GroupRequestsHandlerBehaviour>(("groupInvitePopup", popup));
            var me = Me.Id;

            // The friend offers a party invite to this player, which opens the invite popup with
            // the friend's name.
            As(friend, () => new GetPartyInvitesOfferRequest(me).Execute(false));
            Assert.True(RunUntil(() => popup.gameObject.activeSelf));
            Assert.Equal(Name(friend), Field<Text>(popup, "friendNameText").text);
            Click(Field<Button[]>(popup, "refuseButtons")[0]);
            // Refusing marks the invite denied on the server before the second offer is sent.
            Assert.True(RunUntil(() => ServerStore.PartyInvites.Any(x => x.RecipientId == Me.Id && x.IsDenied)));
            As(friend, () => new GetPartyInvitesOfferRequest(me).Execute(false));
            Assert.True(RunUntil(() => popup.gameObject.activeSelf));
            Click(Field<Button>(popup, "acceptButton"));

            var hive = AssertTheHiveLoadsWithMe();
            Assert.True(hive.Coop);
            Assert.Contains(hive.Actors, x => x.Id == friend.Id);
        }

        [Fact]
        public void OfTwoPartyInvitesAtOnceTheFirstIsRefusedAndTheQueuedOneAccepted()
        {
            StartMenu();
            // Two friends each offer an invite before the monitor exists, so both are waiting when
            // it starts.
            var friends = new[] { Friend(), Friend() };
            BuildSearch();
            var popup = Popup<GroupInvitePopupBehaviour>();
            Build<GroupRequestsHandlerBehaviour>(("groupInvitePopup", popup));
            var me = Me.Id;
            foreach (var friend in friends)
                As(friend, () => new GetPartyInvitesOfferRequest(me).Execute(false));

            // Building the monitor last makes it find both invites on its first poll.
            BuildFriendMonitor();
            Assert.True(RunUntil(() => popup.gameObject.activeSelf));
            Click(Field<Button[]>(popup, "refuseButtons")[0]);
            // After the first invite is refused, the popup opens again for the second, queued
            // invite, and accepting it loads a co-op match.
            Assert.True(RunUntil(() => popup.gameObject.activeSelf));
            Click(Field<Button>(popup, "acceptButton"));

            Assert.True(AssertTheHiveLoadsWithMe().Coop);
        }
    }
}
