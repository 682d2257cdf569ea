/*
 * Disables the button and fills the cooldown image from 0 toward 1 over CooldownTime seconds, then
 * re-enables it. Calling SprayButtonCooldown again stops any running cooldown and restarts from
 * zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ObvaRix.Mars.Behaviours.Views
{
    public class SprayButtonBehaviour : MonoBehaviour
    {
        private const float CooldownTime = 5f;

        [SerializeField] private Image cooldownImage;

        private Button button;

        private IEnumerator sprayCooldownCoroutine;

        void Start()
        {
            // ButtonCooldown uses this reference, so a cooldown can only start after Start has
            // run.
            button = GetComponent<Button>();
        }

        public void SprayButtonCooldown()
        {
            if (sprayCooldownCoroutine != null)
            {
                // Stopping the old coroutine keeps two loops from writing the fill at once.
                StopCoroutine(sprayCooldownCoroutine);
                sprayCooldownCoroutine = null;
            }

            sprayCooldownCoroutine = ButtonCooldown();

            StartCoroutine(sprayCooldownCoroutine);
        }

        private IEnumerator ButtonCooldown()
        {
            button.interactable = false;

            var timer = 0f;
            while (timer <= CooldownTime)
            {
                // The fill uses the timer value from before this frame's increment, so it lags by
                // one frame. The loop ends once the timer passes 5, and the fill is then set to
                // exactly 1.
                var result = timer / CooldownTime;
                timer += Time.deltaTime;

                cooldownImage.fillAmount = result;

                yield return null;
            }

            cooldownImage.fillAmount = 1;
            button.interactable = true;
            sprayCooldownCoroutine = null;
        }
    }
}
