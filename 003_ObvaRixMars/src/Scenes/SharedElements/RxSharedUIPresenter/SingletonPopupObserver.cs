/*
 * Keeps at most one popup open among observers that share the same type arguments. The static
 * field exists once per closed generic type, so SingletonPopupObserver<int,int> and
 * SingletonPopupObserver<bool,bool> each track their own popup. Run closes any tracked popup, and
 * each new popup assignment closes the previous one before recording itself.
 */
using System;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Popups;

namespace ObvaRix.Mars.Scenes.SharedElements.RxSharedUIPresenter
{
    public abstract class SingletonPopupObserver<TSource,TResult>:BasePopupObserver<TSource,TResult>
    {
        private static PopupBehaviour singlePopup;

        protected SingletonPopupObserver(IObserver<TResult> observer, IDisposable cancel, WxScene scene) 
            : base(observer, cancel, scene)
        {
        }

        protected override PopupBehaviour Popup
        {
            get { return base.Popup;}
            set
            {
                // Assigning null, as ClosePopupIfNeeded does, leaves no popup tracked.
                base.Popup = value;
                CloseOtherPopupIfPosible();
                singlePopup = base.Popup;
            }
        }

        public override System.IDisposable Run()
        {
            CloseOtherPopupIfPosible();
            return base.Run();
        }

        private void CloseOtherPopupIfPosible()
        {
            if (singlePopup != null && singlePopup != base.Popup)
            {
                singlePopup.Close();
                singlePopup = null;
            }
        }
    }
}
