/*
 * Shows the Soft meta property as formatted text on this object's Text component, and once a
 * nonzero value is shown, hands later changes to a recounting coroutine.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu {
	public class SoftReflectorBehaviour : MetaPropertyReflectorBehaviour<long> {
		Text sofText;
		int currentValue;
		void Start() {
			sofText = GetComponent<Text>();
			Init(x => x.Soft, x => x.Soft);
		}
		protected override void UpdatedPropertyValue(long value) {
			// A stored value of zero means nothing has been shown yet, so the number is written
			// directly; later updates pass the new and previous values to
			// DynamicRecounting.Recounting.
			if (currentValue == 0) {
				sofText.text = Strings.GetFormatedNumber(value);
				currentValue = (int)value;
			} else {
				StartCoroutine(DynamicRecounting.Recounting(sofText, (int)value, currentValue));
				currentValue = (int)value;
			}
		}
	}
}
