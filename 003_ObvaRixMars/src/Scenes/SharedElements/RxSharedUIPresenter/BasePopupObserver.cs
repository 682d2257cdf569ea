/*
 * Base for UniRx operator observers that show a popup for a scene and listen to its buttons. Run
 * must be called first, because it creates the disposable that InitPopupIfNeeded later fills with
 * the subscription built by SupscribeOnPopup. A popup is created and customized only while none is
 * held. ClosePopupIfNeeded drops the reference, so the next call builds a fresh popup.
 */
using System;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using UniRx;
using UniRx.Operators;

namespace ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter
{
    public abstract class BasePopupObserver<TSource,TResult>:OperatorObserverBase<TSource, TResult>
    {
        private readonly WxScene scene;
        private SingleAssignmentDisposable popupSubscription;

        protected BasePopupObserver(IObserver<TResult> observer, IDisposable cancel, WxScene scene):base(observer,cancel)
        {
            this.scene = scene;
        }

        protected virtual PopupBehaviour Popup { get; set; }

        public virtual IDisposable Run()
        {
            return popupSubscription = new SingleAssignmentDisposable();
        }
        
        protected void InitPopupIfNeeded()
        {
            if (Popup == null)
            {
                Popup = SharedUiPresenterBehaviour.CreatePopup(scene);
                CustomizePopup(Popup);
            }
            // Open runs on every call, even when the popup already existed, and the button stream
            // is handed to the subclass.
            popupSubscription.Disposable = SupscribeOnPopup(Popup.Open()).AddToPopup(Popup);
        }
        
        protected void ClosePopupIfNeeded()
        {
            if (Popup != null)
            {
                Popup.Close();
            }
            // The reference is cleared even when it is already null, so a subclass's Popup setter
            // runs on every close.
            Popup = null;
        }
        
        protected void ShowStartProcess()
        {
            if (Popup != null)
            {
                // While a process runs, the spinner is on and the buttons are off. ShowEndProcess
                // clears these same two flags and leaves any others as they were.
                Popup.CurrentPopupType |= PopupBehaviour.PopupType.WithSpiner;
                Popup.CurrentPopupType |= PopupBehaviour.PopupType.DisableButtons;
            }
        }
        
        protected void ShowEndProcess()
        {
            if (Popup != null)
            {
                Popup.CurrentPopupType &= ~PopupBehaviour.PopupType.WithSpiner;
                Popup.CurrentPopupType &= ~PopupBehaviour.PopupType.DisableButtons;
            }
        }

        protected abstract IDisposable SupscribeOnPopup(IObservable<string> buttonsObservable);

        protected virtual void CustomizePopup(PopupBehaviour popup)
        {
            // This default applies when no init action is given: all type flags are cleared.
            popup.CurrentPopupType = PopupBehaviour.PopupType.None;
        }
    }
}
