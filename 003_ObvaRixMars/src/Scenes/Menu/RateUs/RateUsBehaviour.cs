/*
 * On menu start, shows a rate-us prompt through RateBox. This happens only when the Hive scene
 * appears in the navigation history and the stored good-game count is at least two.
 */
using System;
using System.Linq;
using PaperPlaneTools;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Scenes.Menu.RateUs {
  public class RateUsBehaviour : MonoBehaviour {

    void Start() {
      this.ShowRareUsPopupIfNeeded();
    }

    void ShowRareUsPopupIfNeeded() {
      var showed = NavigationManager.Instance.ShowedScenes.Any(x => x == WxScene.Hive);
      // A count of 1 or a history without Hive shows nothing.
      if (showed && 2 <= PrefsStorage.Instance.CountGoodGame) {
        this.ShowRareUsPopup();
      }
    }

    void ShowRareUsPopup() {
      // Waits one second, then shows the prompt on the main thread.
      Observable.Timer(TimeSpan.FromMilliseconds(1000)).SubscribeOnMainThread().Subscribe(none => {
        PaperPlaneTools.RateBox.Instance.Show(_.GetString("Enjoying the last stand?").ToUpper(), _.GetString("Decide the future of The Last Stand by voting"), _.GetString("Rate now").ToUpper(), _.GetString("Later").ToUpper(), null);
      });
    }
  }
}
