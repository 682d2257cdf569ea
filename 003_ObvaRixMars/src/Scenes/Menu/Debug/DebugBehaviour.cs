/*
 * Debug menu actions as public methods: reload the root scene, save the match, or start over with
 * a new account. Relogin asks for confirmation in a popup, and only the Sure button clears the
 * current account and runs RunLoginChain. That chain authorizes, loads meta data and then
 * initializes the shop. A failure in the chain shows a retry popup whose Retry button calls
 * Relogin again, so the confirmation is asked once more.
 */
using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Accounts;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Shop;
using ObvaRix.Mars.Util;
using RxSharedUIPresenter = ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;

namespace ObvaRix.Mars.Scenes.Menu.Debug
{
    public class DebugBehaviour : MonoBehaviour
    {
        public void Reloading()
        {
            NavigationManager.Instance.LoadScene(WxScene.Root);
        }

        public void Relogin()
        {
            PlayerPrefs.DeleteAll();
            RxSharedUIPresenter.PopupObservable.MakeSure(WxScene.Menu, p =>
            {
                // Buttons are matched by label text: the action below runs only for the button
                // named "Sure".
                p.InitButtons(new[] { "Sure", "No thanks" });
                p.BodyText = "If create a new account you lost all current progress.\nAre you sure want to create a new account?";
                p.TitleText = "Are you sure";
            },
            "Sure",
             () =>
             {
                 // Clearing the current account first makes the login chain start without one.
                 AuthorizationManager.Instance.CurrentAccount = null;
                 this.RunLoginChain();
             },
            null);
        }

        [JetBrains.Annotations.UsedImplicitly]
        public void SaveGame()
        {
            MetaManager.Instance.MatchSave();
            SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
        }

        [JetBrains.Annotations.UsedImplicitly]
        public void SendLogs()
        {
        }

        private void RunLoginChain()
        {
           // SelectMany passes the authorization result on to InitDataAsync, so meta data loads
           // only after login succeeds.
           AuthorizationManager.Instance.Authorize(true)
                               .SelectMany(x => MetaManager.Instance.InitDataAsync(x, true))
                               .DoOnCompleted(() => WxLogger.Info("InitDataAsync end"))
                               .OnErrorRetryWithPopup(WxScene.Menu, (popup, ex) =>
                               {
                                   popup.InitButtons(new[] { @_.GetString("Retry").ToUpper() });
                                   popup.CurrentPopupType = PopupBehaviour.PopupType.None;
                                   var texts = ex.GetTextForPopup();
                                   popup.TitleText = texts.Item1;
                                   popup.BodyText = texts.Item2;
                               }, buttonName =>
                               {
                                   // Compared against the same localized, upper-cased string used
                                   // for the button label, so the check holds in any language.
                                   if (string.Equals(buttonName, @_.GetString("Retry").ToUpper()))
                                   {
                                       this.Relogin();
                                   }

                               }).ToShowPocessView(WxScene.Menu, null, false)
                                .Subscribe(x =>
                                {
                                    // The shop is initialized only after authorization and data
                                    // loading have both succeeded.
                                    ShopManager.Instance.Init();
                                    WxLogger.Info(x);
                                }, ex =>
                                {
                                    WxLogger.Err(ex);
                                });
        }
    }
}
