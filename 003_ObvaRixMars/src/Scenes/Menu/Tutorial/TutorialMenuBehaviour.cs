/*
 * Builds a paged tutorial screen from localized strings. It creates one page and one indicator dot
 * per page title and fills each page with three step titles and descriptions. Prev and next
 * buttons move a wrapping page index. SetPage then shows the matching page and dot and hides the
 * others, and it locks both buttons while the page animations run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Sources.Scenes.Root.Messages;

namespace ObvaRix.Mars.Scenes.Menu.Tutorial {
	public class TutorialMenuBehaviour : MonoBehaviour {
		/// <summary>
		/// Each page title owns this many consecutive entries in the step title and step info
		/// lists.
		/// </summary>
		private const int StepCount = 3;

		[SerializeField] GameObject pagePrefab;
		[SerializeField] Transform pageParentTransform;

		[Header("Dots")]
		[SerializeField] GameObject dotPrefab;
		[SerializeField] Transform dotsParentTransform;

		[Header("Buttons")]
		[SerializeField] Button prevButton;
		[SerializeField] Button nextButton;

		[Header("Title")]
		[SerializeField] Text titleText;
		[SerializeField] Text subTitleText;

		int currentPageId;
		/// <summary>
		/// Set on each enable so that page switching right after enabling is instant instead of
		/// animated.
		/// </summary>
		bool isFirst;

		readonly List<TutorialMenuPageBehaviour> pageObjects = new List<TutorialMenuPageBehaviour>();
		readonly List<PageIndicatorBehaviour> dotsObjects = new List<PageIndicatorBehaviour>();
		/// <summary>
		/// Page title order defines page order; page i uses the step strings at indices i*3 to
		/// i*3+2.
		/// </summary>
		readonly List<string> pageTitleStrings = new List<string>();
		readonly List<string> stepTitleStrings = new List<string>();
		readonly List<string> stepInfoStrings = new List<string>();

		void InitStrings() {
			pageTitleStrings.Add(_.GetString("Basic"));
			pageTitleStrings.Add(_.GetString("Controls"));

			//Шаги - можно добавлять только по 3
			stepTitleStrings.Add(_.GetString("Choose drop zone"));
			stepTitleStrings.Add(_.GetString("Find weapons"));
			stepTitleStrings.Add(_.GetString("Stay alive"));

			stepTitleStrings.Add(_.GetString("Move"));
			stepTitleStrings.Add(_.GetString("Aim"));
			stepTitleStrings.Add(_.GetString("Shoot"));

			stepInfoStrings.Add(_.GetString("Choose where you'll be placed when the game begins"));
			stepInfoStrings.Add(_.GetString("Search for weapons on the map and upgrade it"));
			stepInfoStrings.Add(_.GetString("Last man standing wins the game"));

			stepInfoStrings.Add(_.GetString("Move your character with left joystick"));
			stepInfoStrings.Add(_.GetString("Aim your weapon with right joystick"));
			stepInfoStrings.Add(_.GetString("Weapon shoots automatically when you aim at your opponent"));
		}
		void OnEnable() {
			isFirst = true;
		}
		void Start() {

			InitStrings();

			prevButton.OnClickAsObservable().Subscribe(x => { SwitchToNextPage(false); });
			nextButton.OnClickAsObservable().Subscribe(x => { SwitchToNextPage(true); });

			//Создать объекты страниц
			for (var i = 0; i < pageTitleStrings.Count; i++) {

				//page
				var pageObj = Instantiate(pagePrefab, pageParentTransform);
				var page = pageObj.GetComponent<TutorialMenuPageBehaviour>();

				//точка
				var dotObj = Instantiate(dotPrefab, dotsParentTransform);
				var dot = dotObj.GetComponent<PageIndicatorBehaviour>();

				//Шаг = строка описания
				var stepTitles = stepTitleStrings.Where(x => stepTitleStrings.IndexOf(x) >= i * StepCount && stepTitleStrings.IndexOf(x) < i * StepCount + 3).ToList();
				var stepInfo = stepInfoStrings.Where(x => stepInfoStrings.IndexOf(x) >= i * StepCount && stepInfoStrings.IndexOf(x) < i * StepCount + 3).ToList();

				//Init
				page.Init(i * StepCount, stepTitles, stepInfo);
				// Pages and dots start hidden at once, without animation, before the current page
				// is chosen.
				page.SetActive(false, true);
				pageObjects.Add(page);

				dot.SetActive(false, true);
				dotsObjects.Add(dot);
			}


			// Shows the initial page; currentPageId starts at 0 unless it was set earlier.
			SetPage(currentPageId);
		}


		/// <summary>
		/// Переключение страниц
		/// </summary>
		/// <param name="isNext">Если true следующая страница true previous for false</param>
		void SwitchToNextPage(bool isNext) {

			if (isNext) {
				// Wraps around in both directions. With two pages, next from 1 goes to 0 and
				// previous from 0 goes to 1.
				currentPageId = ++currentPageId >= pageObjects.Count ? 0 : currentPageId;
			} else {
				currentPageId = --currentPageId < 0 ? pageObjects.Count - 1 : currentPageId;
			}

			SetPage(currentPageId);
		}

		/// <summary>
		/// Текущая страница
		/// </summary>
		/// <param name="pageId">PageId.</param>
		void SetPage(int pageId) {
			const float api = 0.8f;
			// The title and the selection below read currentPageId rather than the pageId
			// argument.
			subTitleText.text = pageTitleStrings[currentPageId].ToUpper();

			// The 0.8 s lock equals the page hide timer of AnimatorDelay * 2, so buttons stay
			// locked until a hiding page has been deactivated.
			LockButtonDelay(api);

			foreach (var pageObject in pageObjects) {
				var siblingIndex = pageObject.transform.GetSiblingIndex();
				// Matching by sibling index requires pages to be the only children of
				// pageParentTransform, in creation order, so that each index equals its position
				// in the list.
				var isActive = currentPageId == siblingIndex;
				pageObject.SetActive(isActive, isFirst);
				// Only the first page handled in a call can get the fast switch; every later page
				// in the same pass animates.
				isFirst = false;
			}

			foreach (var dotsObject in dotsObjects) {
				var siblingIndex = dotsObject.transform.GetSiblingIndex();
				var isActive = currentPageId == siblingIndex;
				dotsObject.SetActive(isActive, true);
			}
		}

		void LockButtonDelay(float time) {
			prevButton.interactable = false;
			nextButton.interactable = false;
			Observable.Timer(TimeSpan.FromSeconds(time)).Subscribe(x => {
				prevButton.interactable = true;
				nextButton.interactable = true;
			});
		}
	}
}
