/*
 * Adds UniRx operators for UI side effects around a stream. OnErrorRetryWithPopup shows a popup on
 * errors of a chosen exception type, lets the caller customize it, plays a click sound on each
 * button press and forwards the button to an optional handler. ToShowPocessView wraps the stream
 * in the shared presenter's ShowProcessObservable.
 */
using System;
using UniRx;
using UnityEngine;

using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using RxSharedUIPresenter = ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;

namespace ObvaRix.Mars.Util
{
    public static class ObserverSharedUiExtensions
    {
        /**
         * Call if any errors
         */
        public static IObservable<T> OnErrorRetryWithPopup<T, TException>(
            this IObservable<T> source,
            WxScene scene,
            Action<PopupBehaviour, TException> customizePopupForEachException,
            Action<string> buttonHandler = null)
            where TException : Exception
        {
            // DoOnError only adds a side effect: the error still reaches subscribers once the
            // popup is opened, and nothing here resubscribes.
            return source
                .DoOnError(ex =>
                {
                    // Errors of other types skip the popup and pass through unchanged; subclasses
                    // of TException match.
                    if (ex is TException matchedException)
                    {
                        var popup = SharedUiPresenterBehaviour.CreatePopup(scene);

                        // Set before the customizer runs, so the customizer can still change it.
                        popup.CloseOnAnyButton = true;

                        customizePopupForEachException?.Invoke(popup, matchedException);

                        if (null != buttonHandler)
                        {
                            // The two branches differ only in calling buttonHandler; the click
                            // sound plays first, and failures of the popup stream are logged
                            // rather than thrown.
                            popup.Open()
                                .Subscribe(button =>
                                {
                                    SoundsManagerBehaviour.PlaySoundNotDuplicate(
                                        scene, Sound.ButtonClick);

                                    buttonHandler(button);
                                }, popupEx =>
                                {
                                    WxLogger.Err(popupEx);
                                })
                                .AddToPopup(popup);
                        }
                        else
                        {
                            popup.Open()
                                .Subscribe(button =>
                                {
                                    SoundsManagerBehaviour.PlaySoundNotDuplicate(
                                        scene, Sound.ButtonClick);
                                }, popupEx =>
                                {
                                    WxLogger.Err(popupEx);
                                })
                                .AddToPopup(popup);
                        }
                    }
                });
        }

        public static IObservable<T> OnErrorRetryWithPopup<T>(
            this IObservable<T> source,
            WxScene scene,
            Action<PopupBehaviour, Exception> customizePopupForEachException,
            Action<string> buttonHandler = null)
        {
            // With TException fixed to Exception, every error opens a popup.
            return source.OnErrorRetryWithPopup<T, Exception>(scene, customizePopupForEachException, buttonHandler);
        }

        public static IObservable<T> ToShowPocessView<T>(
            this IObservable<T> source,
            WxScene scene = WxScene.Menu,
            Action<GameObject> processViewAction = null,
            bool isFindGame = false)
        {
            // All arguments pass through unchanged; scene defaults to the menu and isFindGame to
            // false.
            return new RxSharedUIPresenter.ShowProcessObservable<T>(source, scene, processViewAction, isFindGame);
        }
    }
}
