/*
 * Wraps one confirmation popup as an observable of bool. Each subscription opens the popup at
 * once. It emits true when the clicked button's name equals makeShureButtonName and false for any
 * other button. With CloseOnAnyButton set, the first click also completes the sequence and closes
 * the popup. An error or completion from the button stream closes the popup as well.
 */
using System;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using UniRx;
using UniRx.Operators;

namespace ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter
{
    public class MakeSurePopupObservable:OperatorObservableBase<bool>
    {
        private readonly WxScene scene;
        private readonly string makeShureButtonName;
        private readonly Action<PopupBehaviour> initPopupAction;

        /// <summary>
        /// The true flag marks the subscription as required on the current thread.
        /// </summary>
        public MakeSurePopupObservable(WxScene scene, Action<PopupBehaviour> initPopupAction, string makeShureButtonName) : base(true)
        {
            this.makeShureButtonName = makeShureButtonName;
            this.initPopupAction = initPopupAction;
            this.scene = scene;
        }

        protected override IDisposable SubscribeCore(IObserver<bool> observer, IDisposable cancel)
        {
            return new RetryPopupObserver(this, observer, cancel, scene).Run();
        }
        
        private class RetryPopupObserver : BasePopupObserver<bool, bool>
        {
            private readonly MakeSurePopupObservable parent;

            public RetryPopupObserver(MakeSurePopupObservable parent, IObserver<bool> observer, IDisposable cancel, WxScene scene):base(observer,cancel, scene)
            {
                this.parent = parent;
            }

            public override IDisposable Run()
            {
                var subscription = base.Run();
                // The popup opens during subscription, not on the first value.
                InitPopupIfNeeded();
                return subscription;
            }

            protected override IDisposable SupscribeOnPopup(IObservable<string> buttonsObservable)
            {
                return buttonsObservable.Subscribe(x => OnNext(x.Equals(parent.makeShureButtonName)), OnError, OnCompleted);
            }
            
            public override void OnNext(bool value)
            {
                observer.OnNext(value);
                // Only one value is emitted while the popup closes on any button. If an init
                // action clears CloseOnAnyButton, each click emits another value and the popup
                // stays open.
                if (null != Popup && Popup.CloseOnAnyButton)
                {
                    OnCompleted();
                }
            }

            public override void OnError(Exception error)
            {
                // The popup is closed before the error is forwarded, so it is already gone when
                // the subscriber's error handler runs.
                ClosePopupIfNeeded();
                try
                {
                    observer.OnError(error);
                }
                finally
                {
                    Dispose();
                }
            }

            public override void OnCompleted()
            {
                try
                {
                    // Completion is forwarded first. Closing and disposing run in finally, so they
                    // happen even if the subscriber throws.
                    observer.OnCompleted();
                }
                finally
                {
                    ClosePopupIfNeeded();
                    Dispose();
                }
            }

            protected override void CustomizePopup(PopupBehaviour popup)
            {
                // These defaults are set before the init action runs, so the action can override
                // them. The base customization runs only when there is no action.
                popup.CloseOnAnyButton = true;
                popup.OutSideTapClose = true;
                if (parent.initPopupAction != null)
                {
                    parent.initPopupAction(popup);
                }
                else
                {
                    base.CustomizePopup(popup);
                }
            }
        }
    }
}
