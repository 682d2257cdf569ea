/*
 * Colors one page-indicator dot; Awake caches the Image that SetActive later recolors. The
 * one-argument overload uses white or a default color, and the two-argument overload uses the
 * tutorial colors, all parsed from hex constants through RichUnity.TryParseColor.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Sources.Scenes.Root.Messages
{
	public class PageIndicatorBehaviour : MonoBehaviour
	{
		private const string DefaultColor = "#9B9BBDFF";
		private const string ActiveTutorialColor = "#FFBE26FF";
		private const string UnactiveTutorialColor = "#FFFFFF33";
		
		private Image image;

		private void Awake()
		{
			image = GetComponent<Image>();
		}

		public void SetActive(bool isActive)
		{
			image.color = isActive ? Color.white : RichUnity.TryParseColor(DefaultColor);
		}
		
		public void SetActive(bool isActive, bool isTutorial)
		{
			image.color = isActive ? RichUnity.TryParseColor(ActiveTutorialColor) : RichUnity.TryParseColor(UnactiveTutorialColor);
		}
	}
}
