/*
 * Drives an overlay panel. It alternates between two tutorial panels from one call to the next and
 * shows a notice, plus an optional output message.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;
using GameObjects = ObvaRix.Mars.Util.GameObjects;

// ReSharper disable once CheckNamespace
namespace ObvaRix.Mars.Scenes.Hive.Ui
{
	public class OverlayLayoutBehaviour : MonoBehaviour
	{
		[SerializeField] private Text noticeText;
		[SerializeField] private Text outputText;
		[SerializeField] private Image logo;
		[SerializeField] private Button button;
		[SerializeField] private GameObject craftTutorialObject;
		[SerializeField] private GameObject controlsTutorialObject;

		public void RenderTutorial()
		{
			GameObjects.NotActive(craftTutorialObject, controlsTutorialObject);

			// The flag stored under TutorialCount picks the panel. Its inverse is written back
			// afterwards, so the next call shows the other panel.
			var showCrafting = PlayerPrefs.GetInt("TutorialCount").ToBool();

			craftTutorialObject.SetActive(showCrafting);
			controlsTutorialObject.SetActive(!showCrafting);

			showCrafting = !showCrafting;

			PlayerPrefs.SetInt("TutorialCount", showCrafting.ToInt());
		}

		public void RenderText(string notice, bool isError = false, string output = null)
		{
			noticeText.text = notice;
			noticeText.color = isError ? Color.red : Color.white;

			// An empty or null output hides only the output text. The button and logo are left as
			// they were.
			if (string.IsNullOrEmpty(output))
			{
				GameObjects.NotActive(outputText);
			}
			else
			{
				GameObjects.Active(outputText, button);
				// Showing an output reveals the button and hides the logo.
				GameObjects.NotActive(logo);

				outputText.text = output;
			}
		}
	}
}
