/*
 * Puts each leaderboard list from the filter into the scroll view. It then pins the current
 * account's row and scrolls to it.
 */
using System.Linq;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard
{
    public class LeaderboardBehaviour : MonoBehaviour
    {
        [SerializeField] private Scroll.ScrollContentBehaviour listView;
        [SerializeField] private LeaderboardFilterBehaviour filterBehaviour;

        #region Unity events

        private void Awake()
        {
            filterBehaviour.LeaderboardItems.Subscribe(UpdatedList, 
                ex => WxLogger.Err(ex)).AddTo(this);
        }

        #endregion

        private void UpdatedList(LeaderboardPlayerDef[] items)
        {
            // Items is set first, so the rows are rebuilt before the pin is chosen.
            listView.Items = items;
            if(null != items)
            {
                // The pin is the row whose PlayerId equals the signed-in account id, or null if
                // that player is not listed.
                listView.PinnedItem = items.FirstOrDefault(x => x != null && AuthorizationManager.Instance.CurrentAccount.Id.Equals(x.PlayerId));
                listView.ScrollToPinnedItem();
            }
        }
    }
}
