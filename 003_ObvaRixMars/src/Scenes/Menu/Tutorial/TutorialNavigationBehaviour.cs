/*
 * Opens the tutorial as a navigation item and returns an observable for its closing. A
 * close-button press emits once and then completes the observable. Calling ShowTutorial again, or
 * Close from outside, completes the previous observable without emitting.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Navigation.UINavigation;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Tutorial {
	public class TutorialNavigationBehaviour : UiNavogationItemBehaviour {
		[SerializeField] Button[] closeButtons;
		Subject<Unit> closedSubject;

		void Awake() {
			foreach (var closeButton in closeButtons) {
				closeButton.OnClickAsObservable().Subscribe(_ => CloseTutor()).AddTo(this);
			}
		}

		public IObservable<Unit> ShowTutorial() {
			ClearSubject();
			closedSubject = new Subject<Unit>();
			Open();

			AnalyticsWrapper.LogShowTutorial();

			return closedSubject;
		}

		void CloseTutor() {
			base.Close();
			// Emits before ClearSubject completes the subject, so subscribers see the value and
			// then completion.
			closedSubject?.OnNext(Unit.Default);
			ClearSubject();

			AnalyticsWrapper.LogCloseTutorial();
		}

		/// <summary>
		/// An external close completes the pending observable without an emitted value, which lets
		/// callers tell it apart from a button close.
		/// </summary>
		public override void Close() {
			base.Close();
			ClearSubject();
		}

		void ClearSubject() {
			closedSubject?.OnCompleted();
			closedSubject?.Dispose();
			closedSubject = null;
		}
	}
}
