/*
 * Adds a bearer Authorization header when an account token is available. The token is read once,
 * at construction, from the given account or, if that is null, from the current account. Later
 * account changes do not affect an existing request.
 */
using ObvaRix.Mars.Accounts;
using System;
using System.Collections.Generic;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Net.Http {
    public abstract class BaseAuthorizedRequest : BaseHttpRequest {
        private const string TokenFormat = "Bearer {0}";
        private const string AuthorizationKey = "Authorization";
        private readonly string token;
        protected BaseAuthorizedRequest() : this(AuthorizationManager.Instance.CurrentAccount) {
        }
        protected BaseAuthorizedRequest(Account account) {
            if (account == null) {
                account = AuthorizationManager.Instance.CurrentAccount;
            }

            if (account != null) {
                token = account.Token;
            }
        }

        protected override Dictionary<string, string> Headers {
            get {
                var result = base.Headers;
                // With no account or an empty token, no Authorization header is added.
                if (!token.IsNullOrEmpty()) {
                    result.Add(AuthorizationKey, String.Format(TokenFormat, token));
                }
                return result;
            }
        }
    }
}
