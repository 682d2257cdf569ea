/*
 * Gives each HTTP request type its own Execute extension that fixes the reply model, so callers
 * write request.Execute() without naming the type. Every overload forwards to the generic
 * Execute<T> with the same errorWithPopup flag, which defaults to true. The overloads cover the
 * friends, friend invite, party invite, daily wheel and Facebook account requests, and several of
 * them share a reply model.
 */
using System;
using ObvaRix.Mars.Models.Auth;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http.Requests.Auth;
using ObvaRix.Mars.Net.Http.Requests.DailyRewards;
using ObvaRix.Mars.Net.Http.Requests.Friends;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;

namespace ObvaRix.Mars.Net.Http {
    /// <summary>
    /// Each request that its callers run without naming a model gets the model its reply
    /// carries; they run as Executor.Execute(request) and as request.Execute().
    /// </summary>
    public static partial class Executor {
        /// <summary>
        /// Overload resolution picks these by the request's static type. A request type with no
        /// overload here needs Execute&lt;T&gt; with the model named, because T cannot be inferred
        /// from a return type alone.
        /// </summary>
        public static IObservable<GetFriends> Execute(this GetFriendsRequest request, bool errorWithPopup = true) {
            return request.Execute<GetFriends>(errorWithPopup);
        }

        public static IObservable<Invites> Execute(this GetFriendsInvitesRequest request, bool errorWithPopup = true) {
            return request.Execute<Invites>(errorWithPopup);
        }

        public static IObservable<InviteResult> Execute(this GetFriendsInvitePlayerRequest request, bool errorWithPopup = true) {
            return request.Execute<InviteResult>(errorWithPopup);
        }

        /// <summary>
        /// Confirm, unconfirm and invite deletion all reply with the same InviteStatus model.
        /// </summary>
        public static IObservable<InviteStatus> Execute(this GetFriendsСonfirmRequest request, bool errorWithPopup = true) {
            return request.Execute<InviteStatus>(errorWithPopup);
        }

        public static IObservable<InviteStatus> Execute(this GetFriendsUnconfirmRequest request, bool errorWithPopup = true) {
            return request.Execute<InviteStatus>(errorWithPopup);
        }

        public static IObservable<InviteStatus> Execute(this DeleteFriendsInviteRequest request, bool errorWithPopup = true) {
            return request.Execute<InviteStatus>(errorWithPopup);
        }

        public static IObservable<DeletedFriend> Execute(this DeleteFriendRequest request, bool errorWithPopup = true) {
            return request.Execute<DeletedFriend>(errorWithPopup);
        }

        public static IObservable<PartyInvates> Execute(this GetPartyInvitesRequest request, bool errorWithPopup = true) {
            return request.Execute<PartyInvates>(errorWithPopup);
        }

        public static IObservable<InvateStatus> Execute(this GetPartyInvitesOfferRequest request, bool errorWithPopup = true) {
            return request.Execute<InvateStatus>(errorWithPopup);
        }

        /// <summary>
        /// Wheel requests follow the same pattern even though their type names lack the Request
        /// suffix.
        /// </summary>
        public static IObservable<TwistWheelDef> Execute(this GetTwistWheel request, bool errorWithPopup = true) {
            return request.Execute<TwistWheelDef>(errorWithPopup);
        }

        public static IObservable<TwistWheelReward> Execute(this PostWheelReward request, bool errorWithPopup = true) {
            return request.Execute<TwistWheelReward>(errorWithPopup);
        }

        public static IObservable<AuthResult> Execute(this PutFacebookAccountRequest request, bool errorWithPopup = true) {
            return request.Execute<AuthResult>(errorWithPopup);
        }
    }
}
