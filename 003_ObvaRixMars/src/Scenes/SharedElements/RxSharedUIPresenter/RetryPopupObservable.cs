/*
 * Wraps a source observable so that errors of type TException show a retry popup instead of
 * reaching the subscriber. Pressing the button named retryButton resubscribes to the source, with
 * a spinner shown and buttons disabled until the source answers. Any other button completes the
 * sequence without a value. Values from the source close the popup and pass through, while other
 * exceptions end the sequence as usual. The popup is shared through SingletonPopupObserver, so
 * starting one of these closes a popup left by another observer with the same type arguments.
 */
using System;
using UnityEngine;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using UniRx;
using UniRx.Operators;

namespace ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter
{
    public class RetryPopupObservable<T, TException>:OperatorObservableBase<T> where TException:Exception
    {
        private readonly IObservable<T> source;
        private readonly WxScene scene;
        private readonly Action<PopupBehaviour, TException> customizePopupForEachException;
        private readonly Action<PopupBehaviour> initPopup;
        private readonly string retryButton;

        public RetryPopupObservable(
            IObservable<T> source, 
            WxScene scene, 
            Action<PopupBehaviour> initPopup, 
            Action<PopupBehaviour, TException> customizePopupForEachException,
            string retryButton):base(source.IsRequiredSubscribeOnCurrentThread())
        {
            this.source = source;
            this.customizePopupForEachException = customizePopupForEachException;
            this.initPopup = initPopup;
            this.retryButton = retryButton;
            this.scene = scene;
        }

        protected override System.IDisposable SubscribeCore(IObserver<T> observer, IDisposable cancel)
        {
            return new RetryPopupObserver(this, observer, cancel, scene).Run();
        }

        private class RetryPopupObserver : SingletonPopupObserver<T, T>
        {
            private readonly RetryPopupObservable<T, TException> parent;
            private MultipleAssignmentDisposable sourceSubscription;
            
            public RetryPopupObserver(RetryPopupObservable<T, TException> parent, IObserver<T> observer, IDisposable cancel, WxScene scene):base(observer,cancel, scene)
            {
                this.parent = parent;
            }

            public override IDisposable Run()
            {
                var subscription = base.Run();
                // MultipleAssignmentDisposable lets the source subscription be replaced on each
                // retry. Disposing the combined result ends both the source subscription and the
                // popup subscription.
                sourceSubscription = new MultipleAssignmentDisposable
                {
                    Disposable = parent.source.Subscribe(this)
                };
                return StableCompositeDisposable.Create(sourceSubscription, subscription);
            }

            private void Retry()
            {
                ShowStartProcess();
               
                // Assigning to MultipleAssignmentDisposable does not dispose the previous value.
                // The old subscription is therefore disposed explicitly, after the new one is
                // stored.
                var oldSubscription = sourceSubscription.Disposable;
                sourceSubscription.Disposable = parent.source.Subscribe(this);
                if (oldSubscription != null)
                {
                    oldSubscription.Dispose();
                }
            }
            
            public override void OnNext(T value)
            {
                // Example: the source errors, the popup shows, retry is tapped with the spinner
                // on, and the source then emits. Here the spinner is cleared, the value is
                // forwarded and the popup is closed. Later values pass through the same way.
                ShowEndProcess();
                observer.OnNext(value);
                ClosePopupIfNeeded();
            }

            public override void OnError(Exception error)
            {
                ShowEndProcess();
                var exception = error as TException;
                if (exception != null)
                {
                    // The sequence stays alive and waits for the user's choice in the popup.
                    InitPopupIfNeededWithException(exception);
                }
                else
                {
                    try
                    {
                        observer.OnError(error);
                    }
                    finally
                    {
                        Dispose();
                    }
                }
            }

            public override void OnCompleted()
            {
                try
                {
                    ShowEndProcess();
                    ClosePopupIfNeeded();
                    observer.OnCompleted();
                }
                finally
                {
                    Dispose();
                }
            }
            
            private void InitPopupIfNeededWithException(TException error)
            {
                // The popup is built only on the first matching error. Later errors reuse it, and
                // only the per-exception action updates it for each new error.
                InitPopupIfNeeded();
                if (parent.customizePopupForEachException != null)
                {
                    parent.customizePopupForEachException(Popup, error);
                }
            }

            protected override void CustomizePopup(PopupBehaviour popup)
            {
                // The popup must stay open across retries, so neither button clicks nor outside
                // taps close it.
                popup.CloseOnAnyButton = false;
                popup.OutSideTapClose = false;
                if (parent.initPopup != null)
                {
                    parent.initPopup(popup);
                }
                else
                {
                    base.CustomizePopup(popup);
                }
            }

            protected override IDisposable SupscribeOnPopup(IObservable<string> buttonsObservable)
            {
                return buttonsObservable.Subscribe(delegate(string x)
                {
                    // Retry leaves the popup open. Any other button completes the sequence, which
                    // closes the popup and ends the subscriber with no value.
                    if (x.Equals(parent.retryButton))
                    {
                        Retry();
                    }
                    else
                    {
                        OnCompleted();
                    }
                }, OnError, OnCompleted);
            }
        }
    }
}
