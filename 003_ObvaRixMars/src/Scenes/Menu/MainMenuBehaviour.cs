/*
 * Drives the main menu scene. On startup it runs a chained load of authorization, settings, player
 * data and skins, then starts the shop and fetches server messages. The same chain runs again on
 * resume from pause, on TryReload, and when Retry is pressed in any step's error popup. It also
 * places blueprint cards into slots: a card chosen before any slot is selected is held as pending
 * until a slot is selected, and closing the slots panel drops both the selection and the pending
 * card. Whether the messages button and popup are shown depends on a flag and a hash kept in
 * SimpleStorage.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using UniRx;
using UniRx.Triggers;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Messages;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Messages;
using ObvaRix.Mars.Scenes.Hive;
using ObvaRix.Mars.Scenes.Menu.Slots;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.Menu.Slots.WeaponInfo;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Sources.Scenes.Root.Messages;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;


namespace ObvaRix.Mars.Scenes.Menu
{
  public class MainMenuBehaviour : MonoBehaviour
  {
    [SerializeField] private UiNavogationItemBehaviour cardInfoItem;
    [SerializeField] private UiNavogationItemBehaviour slotsPanelItem;
    [SerializeField] private CardInfoBehaviour infoItemBehaviour;
    [SerializeField] private SlotsColectionReflectorBehaviour slotsColection;
    [SerializeField] private Animator warningNotifyLayout;

    [Header("Messages")] [SerializeField] private MessagesViewBehaviour messagesBehaviour;
    [SerializeField] private Button messagesButton;
    [SerializeField] private Text messageButtonText;

    /// <summary>
    /// Set in Awake to the most recently awakened menu and exposed through Instance.
    /// </summary>
    private static MainMenuBehaviour instance;
    public static MainMenuBehaviour Instance => instance;
    /// <summary>
    /// Card chosen while no slot was selected. SlotSelected applies and clears it;
    /// SelectCardForSlot, ResetSelectedState and closing the slots panel also clear it.
    /// </summary>
    private BlueprintDef selectedBlueprintWatingForSlot;
    private BlueprintDef slotInformation;

    /// <summary>
    /// Last messages response. It stays null until the first request in UpdateMessages returns,
    /// which OnMessagesButtonClick checks for.
    /// </summary>
    private MessagesWrapper currentWrapper;


    [UsedImplicitly]
    private void Awake()
    {
      Servers.Instance.Initialize();
      instance = this;

      // AddTo ties each subscription to this object's lifetime, so it is disposed when the object
      // is destroyed.
      Observable.FromEvent<SlotBehaviour>(x => slotsColection.SelectedSlotChanged += x,
        x => slotsColection.SelectedSlotChanged -= x).Subscribe(SlotSelected).AddTo(this);

      // Closing the slots panel cancels both the current slot choice and any card waiting for a
      // slot.
      Observable.FromEvent<UiNavogationItemBehaviour>(x => slotsPanelItem.Closed += x,
        x => slotsPanelItem.Closed -= x).Subscribe(x =>
      {
        this.slotsColection.SelectSlot(null);
        selectedBlueprintWatingForSlot = null;
      }).AddTo(this);
    }

    [UsedImplicitly]
    private void Start()
    {
      HiveBehaviour.TryUnload();
      SoundsManagerBehaviour.PlaySound(WxScene.Menu, Sound.MenuBackground);
      messageButtonText.text = @_.GetString("What's new?").ToUpper();
      // The warning animator runs only while no account is connected; Init's completion checks
      // this again after authorization has run.
      warningNotifyLayout.enabled = !AuthorizationManager.Instance.HasConnectedAccount;


      this.messagesBehaviour.CloseListener.Subscribe(OnMessagesCloseClick);
      this.messagesBehaviour.UpdateListener.Subscribe(OnMessagesUpdateClick);
      this.messagesButton.onClick.AsObservable().Subscribe(OnMessagesButtonClick);

      Init();
    }

    [UsedImplicitly]
    private void OnApplicationPause(bool pauseStatus)
    {
      // Only resuming (pauseStatus false) reloads; pausing does nothing.
      if (!pauseStatus)
      {
        Init();
      }
    }

    private void OnDisable()
    {
      ShopManager.Instance.StopUpdating();
    }

    /// <summary>
    /// If a slot is already selected, the card goes straight into it and a ChangeSlots event is
    /// logged. Otherwise the card is held and the slot collection is put into a waiting state, so
    /// SlotSelected places it on the next selection.
    /// </summary>
    public void SelectCardForSlot(BlueprintDef blueprintDef)
    {
      this.selectedBlueprintWatingForSlot = null;
      if (HaveSelectedSlot)
      {
        this.slotsColection.SelectedSlot.SetCard(blueprintDef);
        AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.ChangeSlots);
      }
      else
      {
        this.selectedBlueprintWatingForSlot = blueprintDef;
        this.slotsColection.WaitForSelect();
      }
    }

    public void ResetSelectedState()
    {
      this.selectedBlueprintWatingForSlot = null;
      this.slotsColection.ClearWaitingState();
      InfoSlotBehaviour.CloseAllInfoSlot();
    }

    public void RemoveCard(BlueprintDef blueprintDef)
    {
      this.slotsColection.ClearCard(blueprintDef);
    }

    public void TryReload()
    {
      this.Init();
    }

    /// <summary>
    /// Setting a card opens the card info panel and shows that card; setting null closes the panel.
    /// </summary>
    public BlueprintDef SlotInformation
    {
      get { return this.slotInformation; }

      set
      {
        slotInformation = value;
        if (this.slotInformation != null)
        {
          this.cardInfoItem.Open();
          this.infoItemBehaviour.SetCard(slotInformation);
        }
        else
          this.cardInfoItem.Close();
      }
    }

    public bool HaveSelectedSlot => slotsColection.SelectedSlot != null;

    /// <summary>
    /// A null slot changes nothing here. A non-null slot opens the slots panel and, if a card is
    /// pending, places it, logs ChangeSlots and clears the pending card so it is placed only once.
    /// </summary>
    private void SlotSelected(SlotBehaviour slot)
    {
      if (slot != null)
      {
        this.slotsPanelItem.Open();
      }

      if (slot != null && selectedBlueprintWatingForSlot != null)
      {
        slot.SetCard(this.selectedBlueprintWatingForSlot);
        AnalyticsWrapper.LogSingleEvent(SingleAnalyticEvents.ChangeSlots);
        this.selectedBlueprintWatingForSlot = null;
      }
    }

    private void UpdateMessages()
    {
      // The button starts hidden and is shown only if the response has unseen release notes.
      GameObjects.NotActive(messagesButton);

      var storage = SimpleStorage.Instance;
      var requestMessages = new GetMessagesRequest(Defines.SimpleVersion());

      Executor.Execute<MessagesWrapper>(requestMessages)
        .Subscribe(wrapper =>
        {
          this.currentWrapper = wrapper;
          var releaseNotesMd5 = this.currentWrapper.ReleaseNotesMd5();

          // Release notes count as unseen when their MD5 differs from the one saved on closing
          // them; a stored hash equal to the current one keeps the button hidden.
          if (!wrapper.ReleaseNoteEntries.IsNullOrEmpty() && storage.LastReleaseNotesHash != releaseNotesMd5)
          {
            GameObjects.Active(this.messagesButton);
          }

          // The message popup opens automatically until the user has closed a Message view once,
          // which sets AcceptNotify.
          if (wrapper.FirstMessage() != null && !storage.AcceptNotify)
          {
            this.messagesBehaviour.Render(MessageViewType.Message, wrapper);
            GameObjects.Active(this.messagesBehaviour.gameObject);
          }

        });
    }

    private void OnMessagesButtonClick(Unit unit)
    {
      // Does nothing before the first messages response or when the response has no release-note
      // list. An available update is shown in place of the notes.
      if (this.currentWrapper != null &&
          this.currentWrapper.ReleaseNoteEntries != null)
      {
        GameObjects.Active(this.messagesBehaviour.gameObject);
        if (this.currentWrapper.UpdateAvailable())
        {
          this.messagesBehaviour.Render(MessageViewType.UpdateAvailable, this.currentWrapper);
        }
        else
        {
          this.messagesBehaviour.Render(MessageViewType.ReleaseNotes, this.currentWrapper);
        }
      }
    }

    private void OnMessagesCloseClick(Unit unit)
    {
      // Closing a Message view stops its automatic display. Closing release notes saves their hash
      // and hides the button until the notes change. Other view types just close.
      if (messagesBehaviour.ViewType == MessageViewType.Message)
      {
        SimpleStorage.Instance.AcceptNotify = true;
      }
      else if (messagesBehaviour.ViewType == MessageViewType.ReleaseNotes)
      {
        SimpleStorage.Instance.LastReleaseNotesHash = currentWrapper.ReleaseNotesMd5();
        GameObjects.NotActive(this.messagesButton);
      }
      GameObjects.NotActive(this.messagesBehaviour);
    }

    private void OnMessagesUpdateClick(Unit unit)
    {
      GameObjects.NotActive(this.messagesBehaviour);
    }

    /// <summary>
    /// Steps run strictly in order, each starting after the previous one emits. Settings and player
    /// data receive the account from Authorize, while skins ignore the previous result. The
    /// completion block runs only if the whole chain completes; the error handler is empty, so
    /// after an error the shop and messages are not initialized.
    /// </summary>
    private void Init()
    {
      this.Authorize().SelectMany(x => this.InitSettingsAsync(x)).SelectMany(x => this.InitPlayerDataAsync(x))
        .SelectMany(x => this.InitSkinsAsync()).ToShowPocessView(WxScene.Menu).Subscribe(_ => { }, ex => { },
          () =>
          {
            ShopManager.Instance.Init();
            warningNotifyLayout.enabled = !AuthorizationManager.Instance.HasConnectedAccount;
            this.UpdateMessages();
          });
    }

    private IObservable<Account> Authorize()
    {
      // Every loading step follows one pattern: on error it shows a popup whose title and body
      // come from the exception, with a Retry button. Pressing Retry calls Init, which starts
      // again from authorization rather than from the failed step.
      return AuthorizationManager.Instance
        .Authorize(true)
        .OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) =>
        {
          var tuple = ex.GetTextForPopup(@_.GetString("Unable to authorize"));
          popup.TitleText = tuple.Item1;
          popup.BodyText = tuple.Item2;
          popup.InitButtons(@_.GetString("Retry").ToUpper());
        }, buttonName =>
        {
          if (string.Equals(buttonName, @_.GetString("Retry").ToUpper()))
          {
            this.Init();
          }
        })
        .DoOnCompleted(() =>
        {
          WxLogger.Info("Authorization end");
        });
    }

    private IObservable<Account> InitSettingsAsync(Account account)
    {
      return MetaSettings.InitDataAsync(account)
        .OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) =>
        {
          var tuple = ex.GetTextForPopup(@_.GetString("Unable to load settings"));
          popup.TitleText = tuple.Item1;
          popup.BodyText = tuple.Item2;
          popup.InitButtons(@_.GetString("Retry").ToUpper());
        }, buttonName =>
        {
          if (string.Equals(buttonName, @_.GetString("Retry").ToUpper()))
          {
            Init();
          }
        }).DoOnCompleted(() =>
        {
          WxLogger.Info("loading settings end");
        });
    }

    private IObservable<BaseAuthResult> InitPlayerDataAsync(Account account)
    {
      return MetaManager.Instance.InitDataAsync(account)
        .OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) =>
        {
          var tuple = ex.GetTextForPopup(@_.GetString("Unable to load user data"));
          popup.TitleText = tuple.Item1;
          popup.BodyText = tuple.Item2;
          popup.InitButtons(@_.GetString("Retry").ToUpper());
        }, buttonName =>
        {
          if (string.Equals(buttonName, @_.GetString("Retry").ToUpper()))
          {
            Init();
          }
        })
        .DoOnCompleted(() =>
        {
          WxLogger.Info("InitDataAsync end");
        });

    }

    private IObservable<Unit> InitSkinsAsync()
    {
      return CustomizationManager.Instance.InitAsync()
        .OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) =>
        {
          var tuple = ex.GetTextForPopup(@_.GetString("Unable to load skins"));
          popup.TitleText = tuple.Item1;
          popup.BodyText = tuple.Item2;
          popup.InitButtons(@_.GetString("Retry").ToUpper());
        }, buttonName =>
        {
          if (string.Equals(buttonName, @_.GetString("Retry").ToUpper()))
          {
            this.Init();
          }
        })
        .DoOnCompleted(() =>
        {
          WxLogger.Info("Load Skins end");
        });
    }
  }
}
