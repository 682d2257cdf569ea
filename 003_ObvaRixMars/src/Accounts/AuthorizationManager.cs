using System;
using UniRx;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Auth;
using ObvaRix.Mars.Storage;

namespace ObvaRix.Mars.Accounts
{
    /// <summary>
    /// Signs the player in. The account lives in the player's prefs, so it outlives the session.
    /// </summary>
    public class AuthorizationManager
    {
        private static AuthorizationManager instance;

        private AuthorizationManager()
        {
        }

        public static AuthorizationManager Instance
        {
            get { return instance ?? (instance = new AuthorizationManager()); }
        }

        /// <summary>
        /// Null when nobody is signed in; setting null makes the next Authorize a first sign-in.
        /// </summary>
        public Account CurrentAccount
        {
            get { return PrefsStorage.Instance.Account; }
            set { PrefsStorage.Instance.Account = value; }
        }

        public bool Authorized
        {
            get { return CurrentAccount != null; }
        }

        /// <summary>
        /// True when the account is linked to Facebook.
        /// </summary>
        public bool HasConnectedAccount
        {
            get { return Authorized && CurrentAccount.AccountType == AccountType.Facebook; }
        }

        /// <summary>
        /// Emits the stored account, or signs in anonymously by the device id and keeps the new
        /// account; emits once and completes. A failing sign-in shows the error popup only when
        /// asked to.
        /// </summary>
        public IObservable<Account> Authorize(bool errorWithPopup = false)
        {
            return Observable.Defer(() =>
            {
                var account = CurrentAccount;
                if (account != null)
                {
                    return Observable.Return(account);
                }

                return Executor.Execute<AuthResult>(new GetAnonymousAuth(), errorWithPopup)
                    .Select(result =>
                    {
                        var signedIn = new Account(result.PlayerMetaData, result.Token);
                        CurrentAccount = signedIn;
                        return signedIn;
                    });
            });
        }
    }
}
