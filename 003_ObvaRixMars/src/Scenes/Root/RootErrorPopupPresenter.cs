/*
 * Chooses the popup shown when startup fails, based on the exception type. A version error gets a
 * store-update popup with no retry, and a network HttpException gets connection texts. A server
 * error named ConsistencyError or JsonWebTokenError offers to create a new user. Anything else
 * shows a maintenance message, tagged with the failure id when one is present. The retry action
 * passed in runs when the user chooses to retry.
 */
using System;
using UniRx;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;
using RxSharedUIPresenter = ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;

namespace ObvaRix.Mars.Scenes.Root
{
    public static class RootErrorPopupPresenter
    {
        public static void CustomizePopupForException(Exception exception, Action retryAction)
        {
            var button = "Retry".GetString();
            var action = retryAction;
            var title = "Maintenance".GetString();
            var body = "The application cannot be started, please try later".GetString();

            if (exception != null)
            {
                // Inside WxDebug.Apply, the generic body text is replaced with the raw exception
                // message.
                WxDebug.Apply(() => { body = exception.Message; });
            }

            if (exception is InvalidVersionException)
            {
                ShowPopupCantWorkWithVersion();
                return;
            }
            // The as cast yields null for other exception types, which skip to the default
            // maintenance popup.
            var httpException = exception as HttpException;
            if (httpException != null)
            {
                if (httpException.IsNetworkError)
                {
                    title = "Connection problem".GetString();
                    body = "Please check your network connection and try again".GetString();

                }
                else
                {
                    var errorMessage = httpException.GetErrorMessage();
                    if (errorMessage != null && errorMessage.Name != null)
                    {
                        // These two error names lead to the new-user popup instead of a retry
                        // popup.
                        if (errorMessage.Name.Equals("ConsistencyError") || errorMessage.Name.Equals("JsonWebTokenError"))
                        {
                            CreateNewUser(retryAction, errorMessage.FailureId);
                            return;
                        }
                    }
                    if (errorMessage != null && errorMessage.FailureId != null)
                    {
                        // The failure id is appended, so an id of 42 gives "Maintenance (42)",
                        // which is upper-cased when the popup is built.
                        title = $"{title} ({errorMessage.FailureId})";
                    }
                }
            }
            
            new RxSharedUIPresenter.MakeSurePopupObservable(WxScene.Root, popup =>
            {
                popup.TitleText = title.ToUpper();
                popup.BodyText = body;
                popup.InitButtons(button);
                // Outside taps are disabled, so only the button closes the popup and triggers the
                // retry.
                popup.OutSideTapClose = false;
                popup.CloseOnAnyButton = true;
            }, button)
            .Subscribe(x =>
            {
                action();
            }, ex =>
            {
                WxLogger.Err(ex);
            });
        }

        private static void CreateNewUser(Action retryAction, string errId = null)
        {
            RxSharedUIPresenter.PopupObservable.MakeSure(WxScene.Root, popup =>
            {
                popup.TitleText = errId != null
                    ? $"{"Not found your user".GetString()} ({errId})"
                    : "Not found your user".GetString();
                popup.BodyText = "Do you want to create a new user".GetString();
                popup.InitButtons("Create new user".GetString(), "Retry".GetString());
            }, "Create new user".GetString(), () =>
            {
                // Clearing the stored account before retrying lets authorization run without the
                // saved account; the final argument runs retryAction alone.
                PrefsStorage.Instance.Account = null;
                retryAction();
            }, retryAction);
        }
        
        private static void ShowPopupCantWorkWithVersion()
        {
            new RxSharedUIPresenter.MakeSurePopupObservable(WxScene.Root, popup =>
                {
                    popup.BodyText = "You need to update the game".GetString();
                    popup.TitleText = "You are using the old version".GetString().ToUpper();
                    popup.InitButtons("Go to application store".GetString().ToUpper());
                    popup.OutSideTapClose = false;
                    // The popup stays open after the button is pressed, so each press reopens the
                    // store and startup does not continue from this popup.
                    popup.CloseOnAnyButton = false;
                }, string.Empty)
                .Subscribe(x =>
                {
                    OpenInStore();
                });
        }

        private static void OpenInStore()
        {
            string url = "https://play.google.com/store/apps/details?id=APP_PACKAGE_ID";
            
            // Apple platforms get the App Store link, and all others the Play Store link.
            if (RichUnity.IsApple())
            {
                url = "https://itunes.apple.com/us/app/the-last-stand-battle-royale/idAPP_STORE_ID?l=ru&ls=1&mt=8";
            }

            UnityEngine.Application.OpenURL(url);
        }
    }
}
