/*
 * Links the current account to Facebook from the settings menu. Start shows either a connected
 * state with a disabled button, or a warning with a connect button. A click asks Facebook for the
 * public_profile and email permissions, then reads id, name and email through the Graph API.
 * OnFacebookGetInfo hands that profile to analytics and sends the current access token together
 * with the current account to the server. A successful reply replaces the current account and
 * reloads the root scene, while a failed login or a failed request ends in ShowErrorPopup.
 */
using RxSharedUIPresenter = ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter;
namespace ObvaRix.Mars.Scenes.Menu.Settings
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using JetBrains.Annotations;
    using UniRx;
    using Accounts;
    using Facebook.Unity;
    using Menu.Friends;
    using Models.Auth;
    using Mars.Navigation;
    using Net.Http;
    using Net.Http.Requests.Auth;
    using SharedElements;
    using UI = UnityEngine.UI;
    using UnityEngine;
    using Util;

    public class AuthTypeSettingsBehaviour : MonoBehaviour
    {
        private static readonly List<string> DefaultPermissions = new List<string>
        {
            "public_profile",
            "email"
        };

        [SerializeField]
        private UI.Button fbButton;

        [SerializeField]
        private UI.Text fbButtonText;

        [SerializeField]
        private GameObject warningLayout;

        [SerializeField]
        private UI.Text notLoginText;

        [UsedImplicitly]
        private void Start()
        {
            notLoginText.text = _.GetString("To save your progress across devices connect your account to Facebook.");
            fbButton.OnClickAsObservable().Subscribe(ConnectFacebook);
            var manager = AuthorizationManager.Instance;
            if (manager.HasConnectedAccount)
            {
                GameObjects.NotActive(warningLayout);
                fbButtonText.text = _.GetString("Facebook Connected");
                fbButton.interactable = false;
            }
            else
            {
                GameObjects.Active(warningLayout);
                fbButtonText.text = _.GetString("Connect Facebook");
                // Enabled only if the SDK was already initialized when Start ran; nothing here
                // re-checks it later.
                fbButton.interactable = FB.IsInitialized;
            }
        }

        private static void ConnectFacebook(UniRx.Unit unit)
        {
            FB.LogInWithReadPermissions(
                DefaultPermissions,
                result =>
                {
                    // The callback checks FB.IsLoggedIn rather than the result, so a login that
                    // leaves no logged-in session takes the error branch, with result.Error
                    // appended to the message.
                    if (FB.IsLoggedIn)
                        FB.API("/me?fields=id,name,email", HttpMethod.GET, OnFacebookGetInfo, null);
                    else
                    {
                        var errorTextPath = _.GetString("Can't login with Facebook. Try again later: ");
                        ShowErrorPopup(null, errorTextPath + result.Error);
                    }
                }
            );
        }

        private static void OnFacebookGetInfo(IGraphResult result)
        {
            // Profile data only feeds analytics: a null or empty result skips it, but the account
            // link below still goes ahead.
            if (result != null && !result.ResultDictionary.IsNullOrEmpty())
            {
                var properties = result.ResultDictionary.ToDictionary(kv => kv.Key, kv => kv.Value);
                Analytics.AnalyticsWrapper.SetUserFacebookInfo(properties);
            }

            var manager = AuthorizationManager.Instance;
            var at = AccessToken.CurrentAccessToken;
            var request = new PutFacebookAccountRequest(new FacebookToken(at.TokenString), manager.CurrentAccount);
            request.Execute()
                .Subscribe(authResult =>
                {
                    manager.CurrentAccount = new Account(authResult.PlayerMetaData, authResult.Token);
                    NavigationManager.Instance.LoadScene(WxScene.Root, null);
                    FriendMonitorBehaviour.FriendsData.ClearStatus();
                }, ex => ShowErrorPopup(ex));
        }

        private static void ShowErrorPopup(Exception ex, string msg = null)
        {
            // The popup title is the upper-cased first text from the exception; msg, when given,
            // replaces its second text.
            var textForPopup = ex.GetTextForPopup();
            SharedUiPresenterBehaviour.HideProcessing(WxScene.Menu);
            RxSharedUIPresenter.PopupObservable
                .ShowError(WxScene.Menu, textForPopup.Item1.ToUpper(), msg ?? textForPopup.Item2)
                .Subscribe();
        }
    }
}
