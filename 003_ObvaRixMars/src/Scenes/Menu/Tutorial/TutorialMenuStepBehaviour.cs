/*
 * Fills one tutorial step item with its icon, its title shown in upper case, and its description
 * text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Tutorial {
	public class TutorialMenuStepBehaviour : MonoBehaviour {
		[SerializeField] Image iconImage;
		[SerializeField] Text titleText;
		[SerializeField] Text infoText;

		public void Init(Sprite icon, string title, string info) {
			iconImage.sprite = icon;
			titleText.text = title.ToUpper();
			infoText.text = info;
		}
	}
}
