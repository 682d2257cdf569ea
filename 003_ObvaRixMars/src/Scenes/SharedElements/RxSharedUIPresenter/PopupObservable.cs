/*
 * Static helpers for common popups. MakeSure shows a choice popup immediately and runs a callback
 * for the clicked button. ShowError returns a lazy observable that shows an error popup with a
 * single button.
 */
using System;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;
using NGettext;
using UniRx;

namespace ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter
{
    public static class PopupObservable
    {
        public static void MakeSure(WxScene scene, Action<PopupBehaviour> initPopupAction, string positiveButtonName, Action positiveAction, Action negativeAction = null)
        {
            var popup = SharedUiPresenterBehaviour.CreatePopup(scene);
            // Tapping outside closes the popup only when a negative action was given.
            popup.OutSideTapClose = negativeAction != null;
            popup.CloseOnAnyButton = true;
            // The init action runs after these defaults and may override them.
            if (initPopupAction != null)
            {
                initPopupAction(popup);
            }
            popup.Open().Subscribe(delegate(string buttonName)
            {
                SoundsManagerBehaviour.PlaySoundNotDuplicate(scene, Sound.ButtonClick, false, false, 0f);

                // Any button name other than positiveButtonName counts as negative. With no
                // negative action, nothing more happens after the click sound.
                if (string.Equals(positiveButtonName, buttonName))
                {
                    if (positiveAction != null)
                    {
                        positiveAction();
                    }
                }
                else if (negativeAction != null)
                {
                    negativeAction();
                }
            });
        }
        
        public static IObservable<Unit> ShowError(WxScene scene, string title, string body)
        {
            // Nothing appears until the observable is subscribed. A null title throws when the
            // popup is set up, because ToUpper is called on it.
            return new MakeSurePopupObservable(scene, (PopupBehaviour popup) => {
                popup.BodyText = body;
                popup.TitleText = title.ToUpper();
                popup.InitButtons(new string[] {
                    _.GetString("Ok").ToUpper()
                });
                popup.CloseOnAnyButton = true;
            }, string.Empty).Select<bool, Unit>(x => default(Unit));
        }
    }
}
