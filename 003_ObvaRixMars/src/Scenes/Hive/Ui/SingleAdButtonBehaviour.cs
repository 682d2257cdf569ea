/*
 * Gates a reward-ad button: InitAdButton shows the button only when ad pacing is ready and returns
 * a one-shot stream that fires after the FinishGame ad is shown, and then the button hides itself.
 */
using System;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
	public class SingleAdButtonBehaviour : MonoBehaviour
	{
		[SerializeField] private Button adButton;

		private void Reset()
		{
			adButton = GetComponent<Button>();
		}

		private void Awake()
		{
			UnityAdsBehaviour.Instance.ShowListener.Subscribe(ShowedAd).AddTo(this);
			adButton.OnClickAsObservable().Subscribe((_) => ShowAdIfNeeded()).AddTo(this);
		}

		private Subject<Unit> showedSubject;

		public IObservable<Unit> InitAdButton()
		{
			IObservable<Unit> result = Observable.Empty<Unit>();
			// Completes and drops any stream from an earlier call, so only the latest call's
			// stream can fire.
			ClearSubject();

			var isEnableButton = UnityAdsBehaviour.Instance.PacingReady;

			gameObject.SetActive(isEnableButton);

			if (isEnableButton)
			{
				showedSubject = new Subject<Unit>();
				result = showedSubject;
			}

			return result;
		}

		private void ClearSubject()
		{
			if(null != showedSubject)
			{
				showedSubject.OnCompleted();
				showedSubject.Dispose();
				showedSubject = null;
			}
		}

		private void ShowAdIfNeeded()
		{
			if(null != showedSubject)
			{
				UnityAdsBehaviour.Instance.Show(UnityAdsBehaviour.AdPlace.FinishGame);
			}
		}

		/// <summary>
		/// A show event with false, or one arriving when no stream is pending, is ignored.
		/// </summary>
		private void ShowedAd(bool isShow)
		{
			if(isShow && null != showedSubject)
			{
				showedSubject.OnNext(Unit.Default);
				gameObject.SetActive(false);
				ClearSubject();
			}
		}
	}
}
