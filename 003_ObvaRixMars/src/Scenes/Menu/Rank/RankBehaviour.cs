/*
 * Shows the player's rating points and picks a rank icon from fixed thresholds, updating through
 * the RatingPoints meta value registered in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using System.Linq;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;

namespace ObvaRix.Mars.Scenes.Menu.Rank {
    public class RankBehaviour : MetaReflectorBehaviour {
      [SerializeField] private Text ratingPointsText = null;
      [SerializeField] private Image rankImage = null;

      private static readonly int[] RankLevels = new[] {
        100, 1000, 3000, 10000, 20000
      };

      private void Start() {
        this.Init<int>(x => x.RatingPoints, x => x.RatingPoints, this.UpdateRatingPoints);
      }

      private void UpdateRatingPoints(int ratingPoints) {
        this.ratingPointsText.text = Strings.GetFormatedNumber(ratingPoints);

        var rank = RankBehaviour.GetRankLevel(ratingPoints);
        this.rankImage.sprite = MenuItemStorageBehaviour.Instance.GetRankIcon(rank);
      }

      /// <summary>
      /// Counts the thresholds strictly below the points and adds 1, giving ranks 1 to 6. For
      /// example, 100 gives 1, 101 gives 2, and 25000 gives 6.
      /// </summary>
      public static int GetRankLevel(int ratingPoints) {
        return 1 + RankLevels.Count(t => t < ratingPoints);
      }
    }
}
