/*
 * Shows a co-op mode picker and reports the single choice through an observable.
 * StartGameWithOutFriend makes a fresh subject, opens the panel and returns the subject. The
 * random-duo button then emits true, friend-duo emits false and any close button emits null, each
 * followed by completion.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Friends.Party
{
    public class SelectCoopModeBehaviour : UiNavogationItemBehaviour
    {
        [SerializeField] private Button randomDuo;
        [SerializeField] private Button friendDuo;
        [SerializeField] private Button[] closeButtons;

        private Subject<bool?> selectedModeSubject;


        #region Unity Events

        private void Awake()
        {
            randomDuo.OnClickAsObservable().Subscribe(_ => CloseWithResult(true));
            friendDuo.OnClickAsObservable().Subscribe(_ => CloseWithResult(false));
            foreach (var button in closeButtons)
            {
                button.OnClickAsObservable().Subscribe(_ => CloseWithResult(null));
            }
        }

        #endregion
        

        public IObservable<bool?> StartGameWithOutFriend()
        {
            // Replacing the subject means only the latest caller of StartGameWithOutFriend can
            // receive a result.
            selectedModeSubject.DisposeSafe();
            selectedModeSubject = new Subject<bool?>();
            Open();

            return selectedModeSubject;
        }

        private void CloseWithResult(bool? result)
        {
            if (selectedModeSubject != null)
            {
                selectedModeSubject.OnNext(result);
                selectedModeSubject.OnCompleted();
                // Clearing the subject makes later clicks only close the panel without emitting
                // again.
                selectedModeSubject = null;
            }
            Close();
        }
    }
}
