/*
 * Sets itself as RateBox's alert adapter in Awake, so RateBox alerts appear on this Unity panel.
 * Show copies the alert's texts into the labels and activates the panel. The positive button runs
 * the alert's positive handler, and every negative button runs its neutral handler. Both then call
 * Dismiss, which runs the callback set through SetOnDismiss and hides the panel.
 */
using System;
using PaperPlaneTools;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.RateUs {
  public class RateUsCustomPopupBehaviour : MonoBehaviour, IAlertPlatformAdapter {

    [SerializeField] Button[] negativeButtons = null;
    [SerializeField] Button positiveButton = null;
    [SerializeField] Text titleText = null;
    [SerializeField] Text bodyText = null;
    [SerializeField] Text negativeButtonText = null;
    [SerializeField] Text positiveButtonText = null;

    /// <summary>
    /// Kept so the button subscriptions can reach the handlers of the alert shown last; null before
    /// the first Show.
    /// </summary>
    Alert currentAlert;
    Action onDismissAction;

    void Awake() {
      RateBox.Instance.AlertAdapter = this;
      this.positiveButton.OnClickAsObservable().Subscribe(_ => {
        this.currentAlert?.PositiveButton?.Handler?.Invoke();
        this.Dismiss();
      }).AddTo(this);
      foreach (var button in this.negativeButtons) {
        button.OnClickAsObservable().Subscribe(_ => {
          this.currentAlert?.NeutralButton?.Handler?.Invoke();
          this.Dismiss();
        }).AddTo(this);
      }
    }

    public void SetOnDismiss(Action action) {
      this.onDismissAction = action;
    }

    public void Show(Alert alert) {
      this.currentAlert = alert;
      // A null alert or a missing button gives empty labels instead of failing.
      this.titleText.text = alert?.Title ?? string.Empty;
      this.bodyText.text = alert?.Message ?? string.Empty;
      this.negativeButtonText.text = alert?.NeutralButton?.Title ?? string.Empty;
      this.positiveButtonText.text = alert?.PositiveButton?.Title ?? string.Empty;
      this.gameObject.SetActive(true);
    }

    public void Dismiss() {
      // The dismiss callback runs before the panel is deactivated.
      this.onDismissAction?.Invoke();
      this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Events passed to this adapter are ignored.
    /// </summary>
    public void HandleEvent(string name, string value) {
    }
  }
}
