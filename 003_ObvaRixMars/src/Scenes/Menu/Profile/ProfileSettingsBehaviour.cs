/*
 * Shows the player's nickname, user id and rename price, and lets the player rename. Tapping edit
 * swaps the name label for an input field sized from the label; on Apple platforms it also raises
 * the panel. Tapping save or ending the edit lowers the panel again and swaps the label back. If
 * the entered text has at least three characters and differs from the stored name, a rename
 * starts. A rename is free while free changes remain; otherwise it needs enough hard currency,
 * offering the shop when short and asking for confirmation when not. Start registers handlers
 * through Init that keep the name label and the price display in line with the UserName and
 * NicknameChangeCount meta values.
 */
using System;
using System.Linq;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Players;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Models.Shop;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Accounts;
using RxSharedUIPresenter = ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;

namespace ObvaRix.Mars.Scenes.Menu.Profile {
    public class ProfileSettingsBehaviour : MetaReflectorBehaviour {

      /// <summary>
      /// Lower bound for the input field width in UpdateEditSize. A name label 90 units wide still
      /// gives a field 150 wide.
      /// </summary>
      private const int MinWidthEditText = 150;
      private const int MinNameLength = 3;
      /// <summary>
      /// MoveToTop and MoveToBot shift the panel by DeltaHeightChange only when the parent is
      /// shorter than this height.
      /// </summary>
      private const int BoundaryHeightValue = 1000;
      private const int DeltaHeightChange = 120;

      [SerializeField] private Text userNameText = null;
      [SerializeField] private Button editButton = null;
      [SerializeField] private InputField userNameInputField = null;
      [SerializeField] private Button saveNameButton = null;
      [SerializeField] private Text userIdText = null;
      [SerializeField] private Text playerHpText = null;

      [SerializeField] private GameObject fakeSaveNameIconObject = null;

      [SerializeField] private Button copyUserIdButton = null;
      [SerializeField] private Text freeChangeText = null;
      [SerializeField] private GameObject[] renamePrices = null;
      [SerializeField] private Text[] renamePriceTexts = null;

      private int MaxFreeCount => MetaSettings.Settings.CommonSettings.FreeNicknameChangesCount;
      private int CountHardForChange => MetaSettings.Settings.CommonSettings.CostForChangeNickname;

      /// <summary>
      /// Compares the configured limit with the stored change count. With a limit of 2, a count of
      /// 1 gives true and a count of 2 gives false.
      /// </summary>
      private bool CanFreeChangeUserName => MaxFreeCount > Data.NicknameChangeCount;

      private void Awake() {
        this.editButton.onClick.AsObservable().Subscribe(_ => StartEditUserName()).AddTo(this);
        this.saveNameButton.onClick.AsObservable().Subscribe(_ => SaveUserNameIfNeeded()).AddTo(this);
        this.copyUserIdButton.onClick.AsObservable().Subscribe(_ => CopyUserId()).AddTo(this);

        this.userNameInputField.onValueChanged.AsObservable().Subscribe(EditingText).AddTo(this);
        this.userNameInputField.onEndEdit.AsObservable().Subscribe(_ => SaveUserNameIfNeeded()).AddTo(this);

        // Price labels are filled once here from settings, as "x" followed by the formatted cost.
        // Later changes to the setting do not reach them.
        foreach (var t in this.renamePriceTexts) {
          t.text = $"x{Strings.GetFormatedNumber(this.CountHardForChange)}";
        }
      }

      private void Start() {
        // The panel starts in display mode: label shown, input hidden.
        this.userNameText.gameObject.SetActive(true);
        this.userNameInputField.gameObject.SetActive(false);

        this.Init<string>(settings => settings.UserName, settings => settings.UserName, this.UpdatedUserName);
        this.Init<int>(settings => settings.NicknameChangeCount, settings => settings.NicknameChangeCount, this.UpdateCountUserNameNickChange);

        this.playerHpText.text = _.GetString("Player HP").ToUpper();
      }

      /// <summary>
      /// The remaining count uses the passed value, but the free or paid decision reads
      /// Data.NicknameChangeCount. For a limit of 3 and a count of 1, the label ends with ": 2".
      /// </summary>
      private void UpdateCountUserNameNickChange(int count) {
        if (this.CanFreeChangeUserName) {
          this.freeChangeText.text = $"{_.GetString("Free nickname changes left")}: {this.MaxFreeCount - count}";
        }
        this.UpdateUi(this.CanFreeChangeUserName);
      }

      /// <summary>
      /// Shows either the free-change label or all the rename price objects, never both.
      /// </summary>
      private void UpdateUi(bool canFreeChangeNick) {
        this.freeChangeText.gameObject.SetActive(canFreeChangeNick);
        foreach (var t in this.renamePrices) {
          t.SetActive(!canFreeChangeNick);
        }
      }

      /// <summary>
      /// The user id is refreshed each time the panel becomes enabled, not only once.
      /// </summary>
      private void OnEnable() {
        this.UpdateCode(AuthorizationManager.Instance.CurrentAccount.Id);
      }

      private void UpdateCode(string code) {
        if (null != code && null != this.userIdText) {
          this.userIdText.text = $"{_.GetString("User")} {_.GetString("Id").ToUpper()}: {code}";
        }
      }

      /// <summary>
      /// Runs on every change to the input text. The text component is deactivated while its
      /// ContentSizeFitter and size change, then reactivated. Its width is set to 20 times its
      /// current height. Empty text disables the fitter, hides the real save button and shows the
      /// placeholder icon instead. Save stays clickable only from three characters up: "ab" leaves
      /// it disabled and "abc" enables it.
      /// </summary>
      private void EditingText(string text) {
        var textInput = this.userNameInputField.textComponent;

        var empity = text.IsNullOrEmpty();
        var height = textInput.rectTransform.sizeDelta.y;
        var validName = false == empity && text.Length >= MinNameLength;

        textInput.gameObject.SetActive(false);
        textInput.GetComponent<ContentSizeFitter>().enabled = false == empity;
        textInput.rectTransform.sizeDelta = new Vector2(height * 20, height);
        textInput.gameObject.SetActive(true);

        this.saveNameButton.gameObject.SetActive(false == empity);
        this.fakeSaveNameIconObject.SetActive(empity);

        this.saveNameButton.interactable = validName;
      }

      private void UpdatedUserName(string userName) {
        this.userNameText.text = userName;
      }

      /// <summary>
      /// Reached from both the save button and the input's end-edit event. The field returns to
      /// display mode whether or not a rename was sent.
      /// </summary>
      private void SaveUserNameIfNeeded() {
        this.MoveToBot();

        SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

        if (false == this.userNameInputField.text.IsNullOrEmpty() && this.userNameInputField.text.Length >= MinNameLength && Data.UserName != this.userNameInputField.text) {
          this.ChangeName();
        }

        this.userNameText.gameObject.SetActive(true);
        this.userNameInputField.gameObject.SetActive(false);
      }

      /// <summary>
      /// Chooses one of three paths. A free rename updates the label at once and calls the server.
      /// With too little hard currency, the need-more-currency popup opens, and a true result from
      /// it opens the shop on the in-app tab; the label is left unchanged. Otherwise the label is
      /// updated at once and a confirmation popup is shown, whose "Yes" sends the request.
      /// </summary>
      private void ChangeName() {
        if (this.CanFreeChangeUserName) {
          this.userNameText.text = userNameInputField.text;
          this.ChangeNameOnBack(this.userNameInputField.text);
        }
        else if (Data.Hard  < this.CountHardForChange) {
          RootMenuNavigationBehaviour.Instance.NeedMoreCurrencyPopupBehaviour.GoToShop(ProductType.Inapp).Where(x => x).Subscribe(x => {
              RootMenuNavigationBehaviour.Instance.ShopNavigationBehaviour.NavigateTo(ProductType.Inapp);
            });
        }
        else {
          userNameText.text = userNameInputField.text;
          RxSharedUIPresenter.PopupObservable.MakeSure(WxScene.Menu,
              popup => {
            popup.InitButtons(new[] {
                new PopupButtonsBehaviour.ButtonConfig(_.GetString("No thanks").ToUpper()),
                new PopupButtonsBehaviour.ButtonConfig(_.GetString("Yes").ToUpper(), PopupButtonBehaviour.ButtonTypeStyle.Yellow),
              });
            popup.TitleText = _.GetString("Are you sure?").ToUpper();
            popup.BodyText = _.GetString("Are you sure you want to make purchase?");
          }, _.GetString("Yes").ToUpper(), () => this.ChangeNameOnBack(this.userNameInputField.text), null
        );
      }
    }

      /// <summary>
      /// Sends the new nickname to the server. On success the response is merged into the meta
      /// data. On error the failure is logged, and the label and input are reset to the stored
      /// Data.UserName, undoing the early label change.
      /// </summary>
      void ChangeNameOnBack(string newNickname) {
        var body = new PlayerNickNameDef() {
          Nickname = newNickname
        };
        Executor.Execute<PlayerNickNameUpdatedDef>(new PutPlayerNicknameRequest(body)).Subscribe(x => {
          MetaManager.Instance.MetaData.UpdateValue(x);
        }, ex => {
          WxLogger.Err(ex);
          this.userNameText.text = Data.UserName;
          this.userNameInputField.text = Data.UserName;
        });
      }

      /// <summary>
      /// Copies the current label into the input and selects the field so editing can begin
      /// straight away.
      /// </summary>
      private void StartEditUserName() {
        SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);

        this.UpdateEditSize();
        this.userNameInputField.text = this.userNameText.text;
        this.userNameText.gameObject.SetActive(false);
        this.userNameInputField.gameObject.SetActive(true);
        this.userNameInputField.Select();

        this.MoveToTop();
      }

      /// <summary>
      /// Gives the input the label's size, widened to at least MinWidthEditText.
      /// </summary>
      private void UpdateEditSize() {
        var textRectTransform = this.userNameText.gameObject.GetComponent<RectTransform>();
        var editRectTransform = this.userNameInputField.gameObject.GetComponent<RectTransform>();

        var editRect = textRectTransform.sizeDelta;
        if (editRect.x < MinWidthEditText) {
          editRect.x = MinWidthEditText;
        }

        editRectTransform.sizeDelta = editRect;
      }

      /// <summary>
      /// On Apple platforms with a parent shorter than 1000, raises the panel by 120. MoveToBot
      /// applies the opposite shift, so each raise needs one matching lower to return to the first
      /// position.
      /// </summary>
      private void MoveToTop() {
        if (RichUnity.IsApple()) {
          var parentRectTransform = this.gameObject.transform.parent.GetComponent<RectTransform>();
          if (parentRectTransform.sizeDelta.y < BoundaryHeightValue) {
            var rectTransform = gameObject.GetComponent<RectTransform>();
            var position = rectTransform.localPosition;
            position.y += DeltaHeightChange;
            rectTransform.localPosition = position;
          }
        }
      }

      private void MoveToBot() {
        if (RichUnity.IsApple()) {
          var parentRectTransform = this.gameObject.transform.parent.GetComponent<RectTransform>();
          if (parentRectTransform.sizeDelta.y < BoundaryHeightValue) {
            var rectTransform = this.gameObject.GetComponent<RectTransform>();
            var position = rectTransform.localPosition;
            position.y -= DeltaHeightChange;
            rectTransform.localPosition = position;
          }
        }
      }

      /// <summary>
      /// Puts the current account id on the clipboard, the same id shown by UpdateCode.
      /// </summary>
      private void CopyUserId() {
        UniClipboard.SetText(AuthorizationManager.Instance.CurrentAccount.Id);
      }
    }
}
