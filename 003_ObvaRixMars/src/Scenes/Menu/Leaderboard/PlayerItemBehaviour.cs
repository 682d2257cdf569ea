/*
 * Renders one leaderboard row: rank, name, level, statistic, country flag and rank-dependent
 * colours, or hides itself when given a null row. The statistic shows weekly points only when the
 * row's SearchParam equals LeaderboardFilterBehaviour.WeeklyPeriodParam. The current account's row
 * gets its own colour pair and shows the you marker.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Models.Players.Leaderboard;
using ObvaRix.Mars.Settings;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard
{
    public class PlayerItemBehaviour : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Text positionText;
        [SerializeField]
        private Text playerNameText;
        [SerializeField]
        private Text levelText;
        [SerializeField]
        private Text statisticText;
        [SerializeField]
        private Image countryImage;
        [SerializeField]
        private Image bgrImage;
        [SerializeField]
        private Image positionImage;
        [SerializeField]
        private Image youImage;

        [SerializeField]
        private Color firstBgrColor;
        [SerializeField]
        private Color firstPosColor;
        [SerializeField]
        private Color secondBgrColor;
        [SerializeField]
        private Color secondPosColor;
        [SerializeField]
        private Color thirdBgrColor;
        [SerializeField]
        private Color thirdPosColor;
        [SerializeField]
        private Color oddBgrColor;
        [SerializeField]
        private Color oddPosColor;
        [SerializeField]
        private Color evenPlayerBgrColor;
        [SerializeField]
        private Color evenPlayerPosColor;
        [SerializeField]
        private Color youPosColor;
        [SerializeField]
        private Color youBgrColor;

        public RectTransform RectTransform { get { return rectTransform; } }

        /// <summary>
        /// Editor Reset takes the RectTransform from this object.
        /// </summary>
        private void Reset()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        public void UpdateValue(LeaderboardPlayerDef player)
        {
            // A null row, such as the gap marker, deactivates the object and leaves the previous
            // texts as they were; a later non-null row reactivates it.
            gameObject.SetActive(null != player);
            if (player != null)
            {
                var position = player.Index;
                positionText.text = Strings.GetFormatedNumber(position);
                playerNameText.text = player.UserName;
                levelText.text = string.Format("{0}", player.Level);
                statisticText.text = LeaderboardFilterBehaviour.WeeklyPeriodParam.Equals(player.SearchParam) ? Strings.GetFormatedNumber(player.WeekRatingPoints) : Strings.GetFormatedNumber(player.RatingPoints);
                // The player's own row overrides all rank colours, including those for ranks 1 to
                // 3.
                var isyou = AuthorizationManager.Instance.CurrentAccount.Id.Equals(player.PlayerId);
                var colors = isyou ? new Tuple<Color, Color>(youBgrColor, youPosColor) : GetColors(position);

                bgrImage.color = colors.Item1;
                positionImage.color = colors.Item2;
                countryImage.sprite = MenuItemStorageBehaviour.Instance.GetFlagIcon(player.CountryCode);
                youImage.gameObject.SetActive(isyou);
            }

        }

        /// <summary>
        /// Returns the background colour in Item1 and the position colour in Item2. Parity picks
        /// the base pair, then ranks 1 to 3 override it: rank 2 gets the second colours rather than
        /// the even ones, rank 4 gets even and rank 5 odd.
        /// </summary>
        private Tuple<Color, Color> GetColors(int position)
        {
            var colors = position % 2 == 0 ? new Tuple<Color, Color>(evenPlayerBgrColor, evenPlayerPosColor) : new Tuple<Color, Color>(oddBgrColor, oddPosColor);
            switch (position)
            {
                case 1:
                    colors = new Tuple<Color, Color>(firstBgrColor, firstPosColor);
                    break;
                case 2:
                    colors = new Tuple<Color, Color>(secondBgrColor, secondPosColor);
                    break;
                case 3:
                    colors = new Tuple<Color, Color>(thirdBgrColor, thirdPosColor);
                    break;
            }

            return colors;
        }
    }
}
