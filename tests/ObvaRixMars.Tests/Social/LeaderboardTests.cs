/*
 * Builds a menu on its own server, signs in two more players and writes their ratings and country
 * codes straight into the server store. It then wires the three filter toggles, the scroll list
 * and the leaderboard behaviour together. Each toggle is clicked in turn and the rows shown, read
 * from top to bottom, must match that filter's expected order. The clicked toggle must show its
 * triangle, and the list must end up pinned to the player's own row.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.Leaderboard;
using ObvaRix.Mars.Scenes.Menu.Leaderboard.Scroll;
using FilterType = ObvaRix.Mars.Scenes.Menu.Leaderboard.LeaderboardFilterBehaviour.FilterType;
using static ObvaRix.Mars.Tests.Client.SceneFiles;

namespace ObvaRix.Mars.Tests.Social
{
    /// <summary>
    /// The leaderboard: each filter toggle (world, country, this week) lists the players by their
    /// points and marks the player's own row.
    /// </summary>
    public class LeaderboardTests : SocialTest
    {
        [Fact]
        public void EachFilterListsItsPlayersByTheirPoints()
        {
            StartOwnServer();
            StartMenu();
            var neighbour = SignIn();
            var foreigner = SignIn();
            ServerStore.Find(neighbour.Id).AddRating(30);
            // The foreigner's points are written straight into "ratingPoints", while the other two
            // players go through AddRating. The weekly case below expects the foreigner at 0.
            ServerStore.Find(foreigner.Id).Data["ratingPoints"] = 20;
            ServerStore.Find(Me.Id).AddRating(10);
            ServerStore.Find(foreigner.Id).Data["countryCode"] = "PL";
            foreach (var id in new[] { Me.Id, neighbour.Id })
            {
                ServerStore.Find(id).Data["countryCode"] = "UA";
            }

            Build<MenuItemStorageBehaviour>();
            // Rows are 100 high and the viewport is set to 1000 below, which leaves room for ten
            // rows, so all three players get laid out.
            var row = Prefab<PlayerItemBehaviour>(x => x.RectTransform.sizeDelta = new Vector2(0, 100));
            var toggles = new[] { FilterType.World, FilterType.Country, FilterType.Weekly }
                .Select(type => Build<LeaderBoardFilterToggleBehaviour>(("type", type)))
                .ToArray();
            var list = Build<ScrollContentBehaviour>(("itemPrefab", row));
            ((RectTransform) Field<ScrollRect>(list, "scrollRect").transform).sizeDelta = new Vector2(0, 1000);
            Build<LeaderboardBehaviour>(("listView", list), ("filterBehaviour", Build<LeaderboardFilterBehaviour>(("toggles", toggles))));
            Build<FilterToggleDesignBehaviour>(("toggles", toggles));

            // Only direct children of the content transform count as rows. Sorting by descending
            // anchored y puts the top row first, and each row reads as "name points".
            string[] Rows()
            {
                return list.GetComponentsInChildren<PlayerItemBehaviour>()
                    .Where(x => x.transform.parent == Field<RectTransform>(list, "content"))
                    .OrderBy(x => -x.RectTransform.anchoredPosition.y)
                    .Select(x => Field<Text>(x, "playerNameText").text + " " + Field<Text>(x, "statisticText").text)
                    .ToArray();
            }

            // Pairs a toggle index with its expected rows. World (0) lists all three players,
            // country (1) lists only the two UA players, and weekly (2) lists all three with the
            // foreigner at 0.
            foreach (var (toggle, rows) in new[]
            {
                (0, new[] { Name(neighbour) + " 30", Name(foreigner) + " 20", Name(Me) + " 10" }),
                (1, new[] { Name(neighbour) + " 30", Name(Me) + " 10" }),
                (2, new[] { Name(neighbour) + " 30", Name(Me) + " 10", Name(foreigner) + " 0" })
            })
            {
                Click(toggles[toggle].FiterTogle);
                // The list fills after the click, so this polls for the match. On failure, the
                // message shows the rows actually seen.
                Assert.True(RunUntil(() => Rows().SequenceEqual(rows)), string.Join(", ", Rows()));
                Assert.True(toggles[toggle].TriangeImage.enabled);
            }

            Assert.Equal(Me.Id, list.PinnedItem.PlayerId);
        }
    }
}
