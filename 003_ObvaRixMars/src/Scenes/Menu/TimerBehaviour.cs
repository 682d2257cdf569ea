/*
 * Runs a per-second countdown over a budget in milliseconds, writing each remaining time through a
 * caller-supplied formatter into a Text, and signals the end through the returned observable.
 * StartTimer calls ResetTimer first, so starting again cancels any countdown already running.
 * ResetTimer disposes both the tick subscription and the end subject.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu {
	public class TimerBehaviour : MonoBehaviour {
		const long MillisInSec = 1000;

		[SerializeField] Text timerText = default;
		IDisposable timer;
		Subject<Unit> timerEnd;
		long timerTick;

		void Reset() {
			timerText = GetComponent<Text>();
		}

		public IObservable<Unit> StartTimer(long timeLeft, Func<long, string> formatingTime) {
			ResetTimer();
			if (timeLeft > 0) {
				timerEnd = new Subject<Unit>();
				timerText.text = formatingTime(timeLeft);
				timer = Observable.Timer(TimeSpan.FromSeconds(1))
					.Repeat()
					.SubscribeOnMainThread()
				    .Subscribe(x => { TimerTick(timeLeft, formatingTime); }, WxLogger.Err)
					.AddTo(this);
			}

			// A budget of zero or less returns an observable that emits once right away instead of
			// the end subject.
			return timerEnd ?? Observable.Return(Unit.Default);
		}

		void TimerTick(long timeLeft, Func<long, string> formatingTime) {
			// The counter is incremented before use. With timeLeft 2500 the texts read 1500 and
			// then 500, and the third tick gives -500, which ends the timer.
			var recountTime = timeLeft - ++timerTick * MillisInSec;
			if (recountTime > 0 && null != timerText) {
				timerText.text = formatingTime(recountTime);
			} else {
				var end = timerEnd;
				end.OnNext(Unit.Default);
				// A handler may have started or reset the timer; then the new state is left alone.
				if (end == timerEnd) {
					end.OnCompleted();
					ResetTimer();
				}
			}
		}

		public void ResetTimer() {
			timerEnd.DisposeSafe();
			timerEnd = null;
			timer.DisposeSafe();
			// Zeroing the counter makes the next StartTimer count its ticks from the beginning.
			timerTick = 0; //повторі сбросить
		}
	}
}
