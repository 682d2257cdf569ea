/*
 * Fills one reward card of the summary panel with a count text and a sprite, and gives its
 * background and shine the same colour. BoxOpenedBehaviour calls Init on each card it takes from
 * its buffer.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
  public class CardRewardBehaviour : MonoBehaviour
  {
    [SerializeField]
    private Text countText;

    [SerializeField]
    private Image cardImage;

    [SerializeField]
    private Image backgroundImage;

    [SerializeField]
    private Image shineImage;

    public void Init(string count, Sprite sprite, Color color)
    {
      countText.text = count;
      cardImage.sprite = sprite;
      backgroundImage.color = color;
      shineImage.color = color;
    }
  }
}
