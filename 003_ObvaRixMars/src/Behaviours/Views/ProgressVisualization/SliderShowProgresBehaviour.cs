/*
 * Shows the combined progress of its parts on a UI Slider, taking the one on the same GameObject
 * when none is assigned. The slider is written only when its value differs from Progress by more
 * than 1e-6.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
    public class SliderShowProgresBehaviour : BaseCollectingProgressBehavior
	{
		[SerializeField]
		private Slider progresSlider;

	    private void Awake()
	    {
	        if (progresSlider == null)
	        {
	            progresSlider = GetComponent<Slider>();
	        }
	    }

		private void Update()
		{
			if (!progresSlider.value.IsEqualsFloat(Progress, 1e-06f))
			{
				progresSlider.value = Progress;
			}
		}
	}
}
