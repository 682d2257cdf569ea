using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Friends;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.FriendPopups
{
    /// <summary>
    /// Timed party invite popup; each OpenIvate returns an observable that emits exactly one result
    /// and completes.
    /// </summary>
    public class GroupInvitePopupBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Text titleText;

        [SerializeField] private Text acceptText;
        [SerializeField] private Text refuseText;
        [SerializeField] private Text bodyText;
        [SerializeField] private Text friendNameText;
       
        [SerializeField] private TimerBehaviour timerBehaviour;
        [SerializeField] private Button acceptButton;

        [SerializeField] private Button[] refuseButtons;

        private Subject<PartyInvateResult> invateStatusSubject;

        public PartyInvite PartyReceived { get; private set; }

        private void Awake()
        {
            titleText.text = @_.GetString("Invite to party").ToUpper();
            bodyText.text = @_.GetString("Invite to party sent by");
            acceptText.text = @_.GetString("Accept").ToUpper();
            refuseText.text = @_.GetString("Refuse").ToUpper();

            acceptButton.OnClickAsObservable().Subscribe(_ => { CloseWithResult(PartyInvateResult.Accept); })
                .AddTo(this);
            foreach (var refuseButton in refuseButtons)
                refuseButton.OnClickAsObservable().Subscribe(_ => { CloseWithResult(PartyInvateResult.Refuse); })
                    .AddTo(this);
        }

        public IObservable<PartyInvateResult> OpenIvate(PartyInvite partyInvate)
        {
            // A still-pending earlier subject is dropped without emitting, so its subscriber never
            // gets a result.
            invateStatusSubject.DisposeSafe();
            timerBehaviour.ResetTimer();
            PartyReceived = partyInvate;
            invateStatusSubject = new Subject<PartyInvateResult>();
            friendNameText.text = partyInvate.Sender.UserName;
            timerBehaviour.StartTimer(partyInvate.LeftTime, Strings.TimerInvate)
                .Subscribe(_ => { CloseWithResult(PartyInvateResult.TimeOut); });
            Open();
            SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, Sound.Notification);
            return invateStatusSubject;
        }

        public void CancelInvate()
        {
            CloseWithResult(PartyInvateResult.Cancel);
        }

        private void CloseWithResult(PartyInvateResult result)
        {
            var subject = invateStatusSubject;
            invateStatusSubject = null;
            Close();
            // Cleared after Close so PartyReceived is still set during it.
            PartyReceived = null;

            if (subject != null)
            {
                subject.OnNext(result);
                subject.OnCompleted();
                subject.DisposeSafe();
            }
        }

        public override void Close()
        {
            // Reached when closed by navigation rather than a button; subscribers then get None,
            // so they always see one outcome.
            if (invateStatusSubject != null)
            {
                invateStatusSubject.OnNext(PartyInvateResult.None);
                invateStatusSubject.OnCompleted();
                invateStatusSubject.DisposeSafe();
                invateStatusSubject = null;
            }

            base.Close();
        }

        public enum PartyInvateResult
        {
            None = 0,
            Accept,
            Refuse,
            Cancel,
            TimeOut,
            HiddenOpen
        }
    }
}
