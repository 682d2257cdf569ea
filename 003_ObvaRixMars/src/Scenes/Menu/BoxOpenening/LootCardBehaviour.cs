/*
 * Shows one loot card at a time during box opening and swaps its content behind a short hide
 * animation. UpdatedItem triggers Hide and waits HideAnimationTime (150 ms).
 * ChangeValueOnEndAnimation then fills token or soft content and triggers Show; the first card is
 * filled at once. While the wait is pending animateObserver is set, so IsAnimating is true and
 * BoxOpenedBehaviour ignores taps. ShowAllCards hides the card and hands control back to
 * BoxOpenedBehaviour.RenderAllCards.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.BoxOpenening;
using ObvaRix.Mars.Scenes.Menu.Slots;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
  public class LootCardBehaviour : BaseCardBehaviour
  {
    private const string AnimateHideTrigerName = "Hide";

    private const string AnimateShowTrigerName = "Show";

    private const string AnimateShowInfoTrigerName = "Info";

    private static readonly TimeSpan HideAnimationTime = new TimeSpan(0, 0, 0, 0, 150);

    [Header("LootCardBehaviour")]
    [SerializeField]
    private BoxOpenedBehaviour boxOpenedBehaviour;

    [SerializeField]
    private Animator animator;

    [SerializeField]
    private GameObject[] viewsForCard;

    [SerializeField]
    private Text bottomText;

    [SerializeField]
    private Text counText;

    private IDisposable animateObserver;

    public bool IsAnimating => animateObserver != null;

    [UsedImplicitly]
    private void OnDisable()
    {
      // Pending swaps are cancelled on disable, and the field is cleared.
      animateObserver.DisposeSafe();
      animateObserver = null;
    }

    private void ChangeValueOnEndAnimation(LootItem value)
    {
      UpdatedVisibleViewsForType(value.LootType);
      if (value.LootType == LootItemType.Tocken)
      {
        // Token items get the card artwork, bottom text in their rarity colour and a level line,
        // and the Info bool shows their info block.
        SetCard(value.Blueprint);
        counText.text = $"x{value.Count}";
        RarityToken rarity = value.Blueprint.Token.Rarity;
        Color color = MenuStylingBehaviour.Istance.GetCardColor(rarity);
        bottomText.color = color;
        bottomText.text = GetBottomText(rarity).ToUpper();
        LevelText.text = string.Format(_.GetString("Level {0}"), value.Blueprint.Level).ToUpper();
        animator.SetBool(AnimateShowInfoTrigerName, value: true);
      }
      else
      {
        // Other loot types show the soft card with empty bottom text and the info block turned
        // off.
        ShowSoftCard();
        Color softSlotColor = MenuStylingBehaviour.Istance.GetSoftSlotColor();
        SetColor(softSlotColor);
        bottomText.text = string.Empty;
        bottomText.color = softSlotColor;
        counText.text = $"x{value.Count}";
        animator.SetBool(AnimateShowInfoTrigerName, value: false);
      }
      // Disposes any pending timer and clears the field.
      animateObserver.DisposeSafe();
      animateObserver = null;
      // Show is triggered last, after the content and the Info bool are set, so the card appears
      // with its new values.
      animator.SetTrigger(AnimateShowTrigerName);
    }

    private void UpdatedVisibleViewsForType(LootItemType type)
    {
      // Card-only views are shown only for the token loot type.
      bool active = type == LootItemType.Tocken;
      GameObject[] array = viewsForCard;
      foreach (GameObject gameObject in array)
      {
        gameObject.SetActive(active);
      }
    }

    private static string GetBottomText(RarityToken rarityToken)
    {
      // Common is also the default, so any rarity other than the three listed gets the common
      // text.
      string result = _.GetString("Common Weapon");
      switch (rarityToken)
      {
      case RarityToken.Common:
        result = _.GetString("Common Weapon");
        break;
      case RarityToken.Uncommon:
        result = _.GetString("Uncommon Weapon");
        break;
      case RarityToken.Rare:
        result = _.GetString("Rare Weapon");
        break;
      }
      return result;
    }

    public void UpdatedItem(LootItem value, bool isFirstItem = false)
    {
      // Any pending swap is cancelled first, so quick repeated calls apply only the latest item.
      animateObserver.DisposeSafe();
      if (!isFirstItem)
      {

        animator.SetTrigger(AnimateHideTrigerName);
        LootItem localValue = value;
        animateObserver = Observable.Timer(HideAnimationTime).Subscribe(delegate
        {
          ChangeValueOnEndAnimation(localValue);
          animateObserver.DisposeSafe();
          animateObserver = null;
        });
      }
      else
      {
        ChangeValueOnEndAnimation(value);
      }
    }

    public void ShowAllCards()
    {
      animator.SetTrigger(AnimateHideTrigerName);
      // RenderAllCards waits the same HideAnimationTime before showing the summary, so the hide
      // animation can finish first.
      boxOpenedBehaviour.RenderAllCards(HideAnimationTime);
    }
  }
}
