using System;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Requests.Auth;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;

namespace ObvaRix.Mars.Net.Http {
    /// <summary>
    /// Runs a request through Executor. The typed forms give each request the model its reply
    /// carries.
    /// </summary>
    public static class RequestExtensions {
        public static IObservable<T> Execute<T>(this BaseHttpRequest request, bool errorWithPopup = true)
            where T : IJsonSerializable {
            return Executor.Execute<T>(request, errorWithPopup);
        }

        public static IObservable<InviteStatus> Execute(this GetFriendsUnconfirmRequest request, bool errorWithPopup = true) {
            return Executor.Execute<InviteStatus>(request, errorWithPopup);
        }

        public static IObservable<InviteStatus> Execute(this GetFriendsСonfirmRequest request, bool errorWithPopup = true) {
            return Executor.Execute<InviteStatus>(request, errorWithPopup);
        }

        public static IObservable<InviteStatus> Execute(this DeleteFriendsInviteRequest request, bool errorWithPopup = true) {
            return Executor.Execute<InviteStatus>(request, errorWithPopup);
        }

        public static IObservable<DeletedFriend> Execute(this DeleteFriendRequest request, bool errorWithPopup = true) {
            return Executor.Execute<DeletedFriend>(request, errorWithPopup);
        }

        public static IObservable<InvateStatus> Execute(this GetPartyInvitesOfferRequest request, bool errorWithPopup = true) {
            return Executor.Execute<InvateStatus>(request, errorWithPopup);
        }

        public static IObservable<AuthResult> Execute(this PutFacebookAccountRequest request, bool errorWithPopup = true) {
            return Executor.Execute<AuthResult>(request, errorWithPopup);
        }
    }
}
