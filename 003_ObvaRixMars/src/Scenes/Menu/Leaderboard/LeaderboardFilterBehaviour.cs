/*
 * Loads leaderboard rows for the filter whose toggle was switched on and publishes the growing row
 * list through LeaderboardItems. Each selection clears the list and emits an empty array. It then
 * asks the server for the player's rank and fetches rows around that rank, plus the top rows when
 * the rank is deep. Fetched rows get a 1-based Index from their request offset.
 * GetFinishedLiderBoard trims them to the top 30, a null gap marker, and the player with the four
 * rows above. The World, Country and Weekly filters differ only in the arguments passed to the
 * requests.
 */
#pragma warning disable RCS1090

using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Players.Leaderboard;
using ObvaRix.Mars.Util;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard
{
    public class LeaderboardFilterBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Number of top rows always kept, and the rank below which no gap is shown.
        /// </summary>
        private const int FirstLeaderCount = 30;
        /// <summary>
        /// How many rows directly above the player are shown after the gap.
        /// </summary>
        private const int PrevusPlayersCount = 4;
        /// <summary>
        /// Passed as the weekly request parameter and stored in each weekly row's SearchParam;
        /// PlayerItemBehaviour compares against it to show weekly points instead of rating points.
        /// </summary>
        public const string WeeklyPeriodParam = "weekRatingPoints";

        /// <summary>
        /// Half-width of the rank window fetched around the player's position.
        /// </summary>
        private const int SafeIndent = 50;

        [SerializeField]
        private LeaderBoardFilterToggleBehaviour[] toggles;

        /// <summary>
        /// items collects the rows of the current selection; each emission sends a fresh ToArray
        /// copy, so subscribers never hold the live list.
        /// </summary>
        private readonly Subject<LeaderboardPlayerDef[]> leaderboardItemsSubject = new Subject<LeaderboardPlayerDef[]>();
        private readonly List<LeaderboardPlayerDef> items = new List<LeaderboardPlayerDef>();

        public IObservable<LeaderboardPlayerDef[]> LeaderboardItems { get { return leaderboardItemsSubject; } }

        private void Awake()
        {
            // Null entries and entries without a Toggle are skipped; the Where filter fires only
            // when a toggle turns on, so switching one off never reloads.
            foreach (var b in toggles)
                if (null != b && null != b.FiterTogle)
                {
                    var localTogle = b;
                    b.FiterTogle.OnValueChangedAsObservable().Where(x => x)
                        .Subscribe(_ =>
                            {
                                UpdateFilter(localTogle.FilterType);
                            });
                }
        }

        private void UpdateFilter(FilterType filter)
        {
            // Blanking first makes the view empty while requests run; if they fail, the error is
            // logged and the list stays empty.
            items.Clear();
            leaderboardItemsSubject.OnNext(items.ToArray());
            // The rank request feeds the row request: its Position becomes GetList's
            // playerPosition.
            GetStartPosition(filter)
                .SelectMany(x => GetList(filter, x))
                .ToShowPocessView(WxScene.Menu)
                .Subscribe(x =>
                {
                    items.AddRange(x);
                    leaderboardItemsSubject.OnNext(items.ToArray());
                },
                ex =>
                {
                    WxLogger.Err(ex);
                });
        }

        private IObservable<LeaderboardPlayerDef[]> GetList(FilterType filter, int playerPosition)
        {
            var serverAnalyticEvents = SingleAnalyticEvents.LeaderboardOpen;

            AnalyticsWrapper.LogSingleEvent(serverAnalyticEvents,
              new Dictionary<string, object> { { AnalyticDataNames.LeaderboardType.ToString(), filter.ToString() },
                 { AnalyticDataNames.LeaderboardPosition.ToString(), playerPosition }});

            IObservable<LeaderboardPlayerDef[]> result;
            // finishPos holds the lower bound and startPos the upper. Example: rank 200 gives 150
            // and 250; rank 20 gives 0 and 70.
            var finishPos = Math.Max(0, playerPosition - SafeIndent);
            var startPos = playerPosition + SafeIndent;
            // Ranks up to 50 reach the top in one request of startPos rows, so rank 20 fetches 70
            // rows. Deeper ranks fetch a 100-row window first, then the top 30, and merge the two.
            if (finishPos == 0)
            {
                result = GetleaderboadrRequest(filter, 0, startPos)
                    .Select(x => GetFinishedLiderBoard(x));
            }
            else
            {
                result = GetleaderboadrRequest(filter, finishPos, startPos)
                    .SelectMany(prevusPlayers =>
                      GetleaderboadrRequest(filter, 0, FirstLeaderCount)
                           .Select(firstPlayers => GetFinishedLiderBoard(firstPlayers, prevusPlayers)));
            }

            return result;
        }

        private static LeaderboardPlayerDef[] GetFinishedLiderBoard(LeaderboardPlayerDef[] first,
          LeaderboardPlayerDef[] previus = null)
        {
            var result = new List<LeaderboardPlayerDef>();
            // Defaults to 1 when the current account is not among the rows. That keeps only the
            // top 30, plus the null marker in the window case, because window indexes all exceed
            // 50.
            var playerPosition = 1;

            if (previus == null)
            {
                var player = first.FirstOrDefault(x => AuthorizationManager.Instance.CurrentAccount.Id.Equals(x.PlayerId));
                if (player != null)
                {
                    playerPosition = player.Index;
                }

                // Example ranks: 12 keeps the top 30; 32 keeps 34 rows, running past the player
                // with no gap; 40 keeps the top 30, a null, then indexes 36 to 40. SkipWhile and
                // TakeWhile rely on the ascending Index set by IndexingPlayers.
                if (playerPosition < FirstLeaderCount)
                {
                    result.AddRange(first.Take(FirstLeaderCount));
                }
                else if (playerPosition <= FirstLeaderCount + PrevusPlayersCount)
                {
                    result.AddRange(first.Take(FirstLeaderCount + PrevusPlayersCount));
                }
                else
                {
                    result.AddRange(first.Take(FirstLeaderCount));
                    // Null marks the gap; PlayerItemBehaviour.UpdateValue deactivates its object
                    // when given a null row.
                    result.Add(null);
                    result.AddRange(first.SkipWhile(x => x.Index < playerPosition - PrevusPlayersCount).TakeWhile(x => x.Index <= playerPosition));
                }

            }
            else
            {
                var player = previus.FirstOrDefault(x => AuthorizationManager.Instance.CurrentAccount.Id.Equals(x.PlayerId));
                if (player != null)
                {
                    playerPosition = player.Index;
                }

                // The window case always adds the top 30 and the gap, then slices the player's
                // neighbourhood from the window; for example, rank 200 keeps indexes 196 to 200.
                result.AddRange(first.Take(FirstLeaderCount));
                result.Add(null);
                result.AddRange(previus.SkipWhile(x => x.Index < playerPosition - PrevusPlayersCount).TakeWhile(x => x.Index <= playerPosition));
            }

            return result.ToArray();

        }

        /// <summary>
        /// The second argument is the lower rank bound. count is the distance between the bounds,
        /// so swapping them would not change it. A filter without a case yields an empty array.
        /// </summary>
        private IObservable<LeaderboardPlayerDef[]> GetleaderboadrRequest(FilterType filter, int startPos = 0, int finishPos = 0)
        {
            var count = Mathf.Abs(finishPos - startPos);
            var result = Observable.Return(new LeaderboardPlayerDef[0]);
            switch (filter)
            {
                case FilterType.World:
                    result = GetWorldLeaderboard(startPos, count);
                    break;
                case FilterType.Country:
                    result = GetCountryLeaderboard(startPos, count);
                    break;
                case FilterType.Weekly:
                    result = GetWeeklyLeaderboard(startPos, count);
                    break;
            }

            return result;
        }

        private IObservable<LeaderboardPlayerDef[]> GetWorldLeaderboard(int startPos, int count)
        {
            return Executor.Execute<LeaderboardPlayersDef>(new GetLeaderboardPlayer(count, startPos), true)
                                .Select(l => IndexingPlayers(l.Players, startPos));
        }

        private IObservable<LeaderboardPlayerDef[]> GetCountryLeaderboard(int startPos, int count)
        {
            return Executor.Execute<LeaderboardPlayersDef>(new GetLeaderboardPlayer(count, startPos, true), true)
                                .Select(l => IndexingPlayers(l.Players, startPos));
        }


        private IObservable<LeaderboardPlayerDef[]> GetWeeklyLeaderboard(int startPos, int count)
        {
            return Executor.Execute<LeaderboardPlayersDef>(new GetLeaderboardPlayer(count, startPos, false, null, WeeklyPeriodParam), true)
                                .Select(l => IndexingPlayers(l.Players, startPos, WeeklyPeriodParam));
        }

        /// <summary>
        /// Assigns 1-based ranks from the request offset: with offset 150 the first row gets Index
        /// 151. The row objects are modified in place and returned as a new array.
        /// </summary>
        private LeaderboardPlayerDef[] IndexingPlayers(IEnumerable<LeaderboardPlayerDef> players, int startPos, string paramName = null)
        {
            return players.Select((x, i) =>
            {
                x.Index = i + startPos + 1;
                // Null for World and Country rows, so PlayerItemBehaviour shows their
                // RatingPoints.
                x.SearchParam = paramName;
                return x;
            }).ToArray();
        }

        private IObservable<int> GetStartPosition(FilterType filter)
        {
            // A filter without a case reports position 0, which leads GetList to a single request
            // from the top.
            IObservable<int> result = Observable.Return(0);
            switch (filter)
            {
                case FilterType.World:
                    result = GetWorldLeaderboardPosition()
                        .Select(x => x.Position);
                    break;
                case FilterType.Country:
                    result = GetCountryLeaderboardPosition()
                        .Select(x => x.Position);
                    break;
                case FilterType.Weekly:
                    result = GetWeeklyLeaderboardPosition()
                        .Select(x => x.Position);
                    break;
            }

            return result;
        }

        private IObservable<PlayerPositionDef> GetWorldLeaderboardPosition()
        {
            return Executor.Execute<PlayerPositionDef>(new GetLeaderboardPosition(), true);
        }

        private IObservable<PlayerPositionDef> GetCountryLeaderboardPosition()
        {
            return Executor.Execute<PlayerPositionDef>(new GetLeaderboardPosition(true), true);
        }

        private IObservable<PlayerPositionDef> GetWeeklyLeaderboardPosition()
        {
            return Executor.Execute<PlayerPositionDef>(new GetLeaderboardPosition(false, null, WeeklyPeriodParam), true);
        }

        public enum FilterType
        {
            World,
            Country,
            Weekly
        }
    }
}
