/*
 * Holds the editor-assigned parts of one leaderboard filter toggle (its filter type, Toggle, title
 * text, shadow and images) and exposes them read-only. LeaderboardFilterBehaviour reads FilterType
 * and FiterTogle so it can reload rows when this toggle turns on.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard
{
  public class LeaderBoardFilterToggleBehaviour : MonoBehaviour
  {
    [SerializeField]
    private LeaderboardFilterBehaviour.FilterType type;
    [SerializeField]
    private Toggle toggle;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Shadow shadow;
    [SerializeField]
    private Image bgrImage;
    [SerializeField]
    private Image triangeImage;

    public LeaderboardFilterBehaviour.FilterType FilterType
    {
      get { return type; }
    }

    public Toggle FiterTogle
    {
      get { return toggle; }
    }

    public Text TitleText
    {
      get { return titleText; }
    }

    public Image BgrImage
    {
      get { return bgrImage; }
    }

    public Image TriangeImage
    {
      get { return triangeImage; }
    }

    public Shadow Shadow
    {
      get { return shadow; }
    }

    /// <summary>
    /// Editor Reset fills the toggle, the background image, the triangle image and the title from
    /// this object and its children. The shadow is not filled here and must be assigned by hand.
    /// </summary>
    private void Reset()
    {
      toggle = GetComponent<Toggle>();
      bgrImage = GetComponent<Image>();
      triangeImage = GetComponentInChildren<Image>();
      titleText = GetComponentInChildren<Text>();
    }
  }
}
