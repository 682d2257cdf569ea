/*
 * Runs the box-opening screen: it queues the looted items, opens the box model, reveals one card
 * per tap, then shows a summary panel of all rewards with an ad offer for one extra card. OpenLoot
 * starts it by filling itemsToShow and the reward panel, then OpenBox resets state and picks the
 * box model behind the splash screen. Taps go to ShowNext, which first opens the box with itself
 * as callback and afterwards calls SetNextItem; the flags isNeedOpen, isReady, isFirstItem and
 * isLastItem decide what each tap does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.BoxOpenening;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.SharedElements.SplashScreen;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Util;
using static ObvaRix.Mars.Util.RichUnity;

namespace ObvaRix.Mars.Scenes.Menu.BoxOpenening
{
  public class BoxOpenedBehaviour : UiNavogationItemsBehaviour
  {
    private const string TapTextHideAnimationKey = "IsHide";

    private const string AnimateShowAllTrigerName = "ShowAll";

    private const int EndCardsCount = 20;

    [Header("BoxOpenedBehaviour")]
    [SerializeField]
    private LootCardBehaviour lootCardBehaviour;

    [SerializeField]
    private BoxModelSelectingBehaviour boxModelSelectedBehaviour;

    [SerializeField]
    private GameObject freeCardLayout;

    [SerializeField]
    private GameObject tapToOpenTextObject;

    [SerializeField]
    private GameObject tapToShowNextCardTextObject;

    [SerializeField]
    private Button showNextCardButton;

    [SerializeField]
    private Button showAdButton;

    [SerializeField]
    private Button skipAllButton;

    [Header("Reward Cards Screen")]
    [SerializeField]
    private Animator animator;

    [SerializeField]
    private GameObject cardRewardPrefab;

    [SerializeField]
    private Transform contentLayout;

    [SerializeField]
    private Transform adsContentLayout;

    [SerializeField]
    private GameObject adsButtonLayout;

    private readonly Queue<LootItem> itemsToShow = new Queue<LootItem>();

    private bool isFirstItem;

    private bool isNeedOpen;

    private bool isLastItem;

    private bool isReady;

    private bool isAds;

    private BoxType lastBoxType;

    private LootDef lastLoot;

    private bool isShowAll;

    private ObjectBuffer cardsBuffer;

    /// <summary>
    /// Created on first use from cardRewardPrefab with a count of 20; both reward panels take their
    /// cards from it and hand them back through Destroy.
    /// </summary>
    private ObjectBuffer EndScreenCardsBuffer => cardsBuffer ?? (cardsBuffer = new ObjectBuffer(cardRewardPrefab, 20));

    [UsedImplicitly]
    private void OnEnable()
    {

      animator.SetBool(AnimateShowAllTrigerName, value: false);
      isShowAll = false;
    }

    [UsedImplicitly]
    private void OnDisable()
    {
      foreach (Transform content in contentLayout)
      {
        EndScreenCardsBuffer.Destroy(content.gameObject);
      }
      foreach (Transform item in adsContentLayout)
      {
        EndScreenCardsBuffer.Destroy(item.gameObject);
      }
    }

    [UsedImplicitly]
    private void Awake()
    {
      // A true value from the ad listener hides the free-card offer and requests the extra card.
      UnityAdsBehaviour.Instance.ShowListener.Subscribe(delegate(bool x)
      {
        if (x)
        {
          freeCardLayout.SetActive(value: false);
          ShowAdForAdditionalCard();
        }
      }).AddTo(this);
      showAdButton.OnClickAsObservable().Subscribe(delegate
      {
        ShowAd();
      }).AddTo(this);
      showNextCardButton.OnClickAsObservable().Subscribe(delegate
      {
        ShowNext();
      }).AddTo(this);
      skipAllButton.OnClickAsObservable().Subscribe(delegate
      {
        if (isReady)
        {
          ShowAllCards();
        }
      }).AddTo(this);
    }

    private void ShowAd()
    {

      // In the editor the extra card is requested at once, without waiting for the ad listener;
      // the ad is still shown afterwards.
      if (IsAnyEditor())
      {
        ShowAdForAdditionalCard();
      }
      UnityAdsBehaviour.Instance.Show(UnityAdsBehaviour.AdPlace.BoxOpenning);
    }

    private void ShowAdForAdditionalCard()
    {
      if (lastLoot != null)
      {
        // lastLoot is cleared before the request, so a second trigger finds it null and cannot ask
        // again for the same loot.
        LootDef lootDef = lastLoot;
        lastLoot = null;
        MetaManager.Instance.GetAdditionalCardAsync(lastBoxType, lootDef).Subscribe(delegate (AdditionalCardDef additionalCard)
        {
          ShowAdditionalCards(additionalCard.Loot);
        }, delegate(Exception ex)
        {
          WxLogger.Err(ex);
        });
      }
    }

    private void ShowAdditionalCards(LootDef loot)
    {
      foreach (Transform item in adsContentLayout)
      {
        EndScreenCardsBuffer.Destroy(item.gameObject);
      }
      foreach (LootItem item2 in loot.GetLoots())
      {
        AddCardToRewardPanel(item2, adsContentLayout);
      }
    }

    private void OpenBox(BoxType boxType)
    {
      lastBoxType = boxType;
      SplashScreenBehaviour.Instance.AnimateSplashScreen(show: true).SelectMany(delegate
      {
        // These run while the splash screen covers the view: each opening starts out waiting for
        // the tap that opens the box, with the tap-to-open text shown and the skip button hidden.
        isAds = true;
        isFirstItem = true;
        isNeedOpen = true;
        isLastItem = true;
        skipAllButton.gameObject.SetActive(value: false);
        tapToShowNextCardTextObject.SetActive(value: false);
        tapToOpenTextObject.SetActive(value: true);
        boxModelSelectedBehaviour.SelectedBoxType(boxType);
        freeCardLayout.SetActive(isAds);

        Open();
        return SplashScreenBehaviour.Instance.AnimateSplashScreen(show: false);
      }).Subscribe();
    }

    private void ShowNext()
    {

      // Taps are ignored while the box model or the loot card is animating, which includes the 150
      // ms hide delay of each card swap.
      if (!(boxModelSelectedBehaviour.IsAnimating || lootCardBehaviour.IsAnimating))
      {
        if (isNeedOpen)
        {
          var tapTextAnimator = tapToOpenTextObject.GetComponent<Animator>();
          isNeedOpen = false;
          isReady = true;



          // Passing ShowNext as the callback makes the end of the box animation act as the next
          // tap: isNeedOpen is already false and isReady is true, so the first card is revealed
          // without a tap.
          boxModelSelectedBehaviour.OpenBox(ShowNext);
          tapTextAnimator.SetBool(TapTextHideAnimationKey, true);
          Observable.Timer(TimeSpan.FromSeconds(0.25)).Subscribe(delegate {
            tapToOpenTextObject.SetActive(true);
          });

          SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.OpenBox);
        }
        else
        {
          // isFirstItem is still true on the call that follows the box opening, so only the first
          // card skips the hide animation.
          SetNextItem();
          isFirstItem = false;
        }
      }
    }

    private void SetNextItem()
    {
      if (isReady)
      {

        var tapToShowAnimator = tapToShowNextCardTextObject.GetComponent<Animator>();
        tapToShowNextCardTextObject.SetActive(false);
        tapToShowAnimator.SetBool(TapTextHideAnimationKey, true);

        isReady = false;
        // With three items: the box opening reveals card 1, and two taps reveal cards 2 and 3. The
        // next tap finds the queue empty with isLastItem true and shows all cards. After the 2
        // second wait, the tap after that closes the screen.
        if (itemsToShow.Count > 0)
        {
          if (!lootCardBehaviour.IsAnimating)
          {
            lootCardBehaviour.UpdatedItem(itemsToShow.Dequeue(), isFirstItem);
            SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.NewDraft);
            Observable.Timer(TimeSpan.FromSeconds(0.9f)).Subscribe(delegate
            {
              isReady = true;
              tapToShowAnimator.SetBool(TapTextHideAnimationKey, false);
              tapToShowNextCardTextObject.SetActive(true);

            });
            skipAllButton.gameObject.SetActive(value: true);
          }
        }
        else if (isLastItem)
        {
          ShowAllCards();
        }
        else
        {
          Close();
        }
      }
    }

    private void ShowAllCards()
    {
      var utilityAnimator = tapToShowNextCardTextObject.GetComponent<Animator>();
      tapToShowNextCardTextObject.SetActive(false);
      utilityAnimator.SetBool(TapTextHideAnimationKey, value: true);
      // With the queue empty, the next tap that reaches SetNextItem takes the isLastItem or Close
      // branch instead of revealing more cards.
      itemsToShow.Clear();
      skipAllButton.gameObject.SetActive(value: false);
      lootCardBehaviour.ShowAllCards();
      Observable.Timer(TimeSpan.FromSeconds(2.0)).Subscribe(delegate
      {
        isLastItem = false;
        isReady = true;
      });
    }

    public void OpenLoot(Tuple<LootDef, BoxType> tuple)
    {
      LootDef item = tuple.Item1;
      BoxType item2 = tuple.Item2;
      lastLoot = item;
      foreach (LootItem loot in item.GetLoots())
      {
        itemsToShow.Enqueue(loot);
        AddCardToRewardPanel(loot, contentLayout);
      }

      if (itemsToShow.Count > 0)
      {
        OpenBox(item2);
      }
    }

    private void AddCardToRewardPanel(LootItem item, Transform parent)
    {
      string count = $"x{item.Count}";
      // Token items use the icon of their token type and their rarity colour; every other loot
      // type uses the soft icon and the soft slot colour. For a Count of 3 the text is x3.
      Sprite sprite = ((item.LootType != LootItemType.Tocken) ? MenuItemStorageBehaviour.Instance.GetSoftIcon() : MenuItemStorageBehaviour.Instance.GetTockenIcon(item.Blueprint.Token.Type));
      Color color = ((item.LootType != LootItemType.Tocken) ? MenuStylingBehaviour.Istance.GetSoftSlotColor() : MenuStylingBehaviour.Istance.GetCardColor(item.Blueprint.Token.Rarity));
      GameObject gameObject = EndScreenCardsBuffer.Instantiate();
      // SetParent keeps the world transform by default, so the local position, scale and rotation
      // are reset after it. SetAsLastSibling keeps the cards in loot order.
      gameObject.transform.SetParent(parent);
      gameObject.GetComponent<CardRewardBehaviour>().Init(count, sprite, color);
      gameObject.transform.SetAsLastSibling();
      gameObject.transform.localPosition = Vector3.zero;
      gameObject.transform.localScale = Vector3.one;
      gameObject.transform.localRotation = Quaternion.identity;
    }

    public void RenderAllCards(TimeSpan hideAnimationTime)
    {
      ShopManager.Instance.Init();
      // Waiting hideAnimationTime lets the current loot card's hide animation play before the
      // summary appears.
      Observable.Timer(hideAnimationTime).Subscribe(delegate
      {
        animator.SetBool(AnimateShowAllTrigerName, value: true);
        // isShowAll makes the sound and the ads button check happen once per enable, even if this
        // runs again; the ads button appears only when an ad is ready.
        if (!isShowAll)
        {
          isShowAll = true;
          SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.NewDraft, false);
          adsButtonLayout.SetActive(UnityAdsBehaviour.Instance.Ready);
        }
      });
    }

    public override void Close()
    {

      // The box close, navigation close and splash hide run only after the splash screen covers
      // the view; CloseBox is ignored if the box model is still animating.
      SplashScreenBehaviour.Instance.AnimateSplashScreen(show: true).SelectMany(delegate
      {
        boxModelSelectedBehaviour.CloseBox(null);
        base.Close();
        return SplashScreenBehaviour.Instance.AnimateSplashScreen(show: false);
      }).Subscribe();
    }
  }
}
