/*
 * Shows a processing view for a scene while waiting for the first result of a source observable.
 * The view appears at subscription, before the source is subscribed. It is hidden on the first
 * value, on completion or on error, and each of these ends the sequence. isFindGame is passed to
 * both the show and the hide call, so they address the same view. An optional action receives the
 * view's GameObject.
 */
using System;
using ObvaRix.Mars.Navigation;
using UnityEngine;
using UniRx;
using UniRx.Operators;

namespace ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter
{
    public class ShowProcessObservable<T>:OperatorObservableBase<T>
    {
        private readonly IObservable<T> source;
        private readonly WxScene scene;
        private readonly Action<GameObject> processViewAction;
        private readonly bool isFindGame;
        
        public ShowProcessObservable(IObservable<T> source, WxScene scene, Action<GameObject> processViewAction = null, bool isFindGame = false):base(source.IsRequiredSubscribeOnCurrentThread())
        {
            this.source = source;
            this.scene = scene;
            this.processViewAction = processViewAction;
            this.isFindGame = isFindGame;
        }

        protected override System.IDisposable SubscribeCore(IObserver<T> observer, IDisposable cancel)
        {
            return new ShowProcessObserver<T>(this, observer, cancel).Run();
        }
        
        private class ShowProcessObserver<TR>:OperatorObserverBase<TR,TR>
        {
            private readonly ShowProcessObservable<TR> parent;

            public ShowProcessObserver(ShowProcessObservable<TR> parent, IObserver<TR> observer, IDisposable cancel):base(observer,cancel)
            {
                this.parent = parent;
            }

            public IDisposable Run()
            {
                // The view is shown before subscribing, so a source that answers synchronously
                // still hides it afterwards.
                ShowProcessView();
                return parent.source.Subscribe(this);
            }
            
            public override void OnNext(TR value)
            {
                // The sequence completes right after the first value is forwarded.
                observer.OnNext(value);
                OnCompleted();
            }

            public override void OnError(Exception error)
            {
                // The view is hidden once here and the error is passed on as the only terminal.
                HideProcessView();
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
                // The view is hidden before completion is forwarded. Dispose runs in finally, so
                // it happens even if the subscriber throws.
                HideProcessView();
                try
                {
                    observer.OnCompleted();
                }
                finally
                {
                    Dispose();
                }
            }
            
            private void ShowProcessView()
            {
                var objFromSharedElements = SharedUiPresenterBehaviour.ShowProcessing(parent.scene, parent.isFindGame);
                // The action runs only when ShowProcessing returned an object.
                if (objFromSharedElements != null)
                {
                    parent.processViewAction?.Invoke(objFromSharedElements);
                }
            }
            
            private void HideProcessView()
            {
                SharedUiPresenterBehaviour.HideProcessing(parent.scene, parent.isFindGame);
            }
        }
    }
}
