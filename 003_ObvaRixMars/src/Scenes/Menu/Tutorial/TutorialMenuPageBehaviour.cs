/*
 * Holds one tutorial page. Init fills it with step items. SetActive shows or hides it either
 * instantly or through the Animator's IsHide flag and delayed activation. A hide waits twice
 * AnimatorDelay before deactivating, and a show waits AnimatorDelay before activating.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Scenes.Menu.Tutorial {
	[RequireComponent(typeof(Animator))]
	public class TutorialMenuPageBehaviour : MonoBehaviour {
		const string PageObjectNameKey = "PartLayout"; //Просто имя - влияет ли - нет
		const string AnimatorIsHideKey = "IsHide"; //Ключ для анимации
		public const float AnimatorDelay = 0.4f;  // + 0.4 сек на фоновую анимацию

		[SerializeField] GameObject stepPrefab;

		Animator animator;

		void Awake() {
			animator = GetComponent<Animator>();
		}

		/// <summary>
		/// Expects infos to hold at least as many entries as titles, since both are indexed by the
		/// same i.
		/// </summary>
		public void Init(int id, List<string> titles, List<string> infos) {

			for (var i = 0; i < titles.Count; i++) {

				var obj = Instantiate(stepPrefab, transform);
				var pageBehaviour = obj.GetComponent<TutorialMenuStepBehaviour>();
				// Icons are fetched by global step index, so page offset id plus the local index.
				var icon = MenuItemStorageBehaviour.Instance.GetTutorialIcon(i + id);
				obj.name = PageObjectNameKey + (i + 1);
				pageBehaviour.Init(icon, titles[i], infos[i]);
			}
		}

		public void SetActive(bool isActive, bool isFast = false) {

			// The fast path applies the state at once. Afterwards activeSelf already equals
			// isActive, so neither animated branch below runs.
			if (isFast) {
				gameObject.SetActive(isActive);
				animator.SetBool(AnimatorIsHideKey, !isActive);
			}

			if (gameObject.activeSelf && !isActive) {
				//Скрыть
				animator.SetBool(AnimatorIsHideKey, true);
				// Deactivation waits 0.8 s so the hide animation can play on the still-active
				// object.
				Observable.Timer(TimeSpan.FromSeconds((double)(AnimatorDelay * 2))).Subscribe(x => {
					gameObject.SetActive(false);
				});

				return;
			}
			if (!gameObject.activeSelf && isActive) {
				//Показать
				Observable.Timer(TimeSpan.FromSeconds(AnimatorDelay)).Subscribe(x => {
					animator.SetBool(AnimatorIsHideKey, false);
					gameObject.SetActive(true);
				});
			}
		}
	}
}
