/*
 * Registers a disposable with a popup inside a call chain and returns the same instance, so the
 * chain can go on.
 */
using System;

namespace ObvaRix.Mars.Scenes.SharedElements.Popups {
    public static class PopupBehaviourExtensions {
        public static T AddToPopup<T>(this T disposable, PopupBehaviour popupBehaviour) where T: IDisposable{
            popupBehaviour.AddHandler(disposable);
            return disposable;
        }
    }
}
