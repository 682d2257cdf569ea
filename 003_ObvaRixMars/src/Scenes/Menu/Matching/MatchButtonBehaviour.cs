/*
 * A match-mode button whose look depends on whether it is the selected mode and on the player's
 * level. It gets the player level through its base class, to which Awake passes two Level
 * selectors and UpdateLockState, and it locks itself below lockLevel. MatchButtonModeBehaviour
 * calls ChangeState to switch icons, text colour and visibility, either in the show-all layout or
 * in the collapsed one, where only the active mode is visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Util;

using MatchButtonWrapper = ObvaRix.Mars.Settings.Meta.MetaBehaviours.MetaReflectorBehaviour;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
  public class MatchButtonBehaviour : MatchButtonWrapper
  {
    private const string ActiveTextColor = "#FFBE27";
    private const string NotActiveTextColor = "#6A687C";

    [SerializeField] private MatchMode state;
    [SerializeField, Header("State Properties")] private GameObject activeIcon;
    [SerializeField] private GameObject notActiveIcon;
    [SerializeField] private GameObject lineImage;
    [SerializeField] private Text text;

    [SerializeField, Header("Lock Properties")] private int lockLevel;
    [SerializeField] private GameObject lockObject;
    [SerializeField] private Text lockText;

    public Button Button { get; private set; }
    public MatchMode State => this.state;

    private void Awake()
    {
      // MatchButtonModeBehaviour.Start reads Button and wires no clicks if any button lacks it.
      this.Button = GetComponent<Button>();
      Init(x => x.Level, x => x.Level, UpdateLockState);
    }

    public void ChangeState(bool isActive, bool isShowAll)
    {
      var currentUserLevel = MetaManager.Instance.MetaData.Level;

      var color = isActive ? RichUnity.TryParseColor(ActiveTextColor) : RichUnity.TryParseColor(NotActiveTextColor);

      this.activeIcon.SetActive(isActive);
      this.notActiveIcon.SetActive(!isActive);
      this.lineImage.SetActive(!isActive);

      this.UpdateLockState(currentUserLevel);
      this.lockText.text = string.Format(@_.GetString("From {0} level").ToUpper(), this.lockLevel);

      this.text.color = color;

      // In show-all mode every button stays visible and only Solo hides its line; otherwise only
      // the active button is shown.
      if (isShowAll)
      {
        this.lineImage.SetActive(this.state != MatchMode.Solo);
        this.gameObject.SetActive(true);
      }
      else
      {
        this.lineImage.SetActive(!isActive);
        this.gameObject.SetActive(isActive);
        if (isActive)
        {
          // The index is this button's own child count minus two; with 4 children it moves to
          // sibling index 2.
          var index = this.transform.childCount - 2;
          this.transform.SetSiblingIndex(index);
        }
      }
    }

    private void UpdateLockState(int level)
    {
      // Locked strictly below lockLevel: with lockLevel 5, level 4 locks the button and level 5
      // unlocks it.
      var lockState = level < this.lockLevel;

      this.lockObject.SetActive(lockState);
      this.Button.interactable = !lockState;
      this.text.gameObject.SetActive(!lockState);
    }
  }
}
