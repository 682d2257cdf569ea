/*
 * Flashes a damage overlay by raising a canvas group's alpha and then fading it out. Each Render
 * adds 0.4 to the current alpha, capped at 1, holds for half a second, then lowers the alpha by
 * 0.01 per frame until it reaches 0.
 */
using System.Collections;
using UnityEngine;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
    [ExecuteInEditMode]
    public class DamageIndicatorBehaviour : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup damageCanvasGroup;

        private IEnumerator damageCoroutine;
        private float currentAlpha;
        private float defaultFieldOfView;

        private const float StepAlpha = 0.4f;
        private const float StepAlphaDelay = 0.01f;

        private void Start()
        {
            ChangeAlpha(0f);
        }

        private void ChangeAlpha(float alpha)
        {
            damageCanvasGroup.alpha = alpha;
        }

        private IEnumerator RenderImpl()
        {
            if (currentAlpha + StepAlpha < 1f)
            {
                currentAlpha += StepAlpha;
            }
            else
            {
                currentAlpha = 1f;
            }

            ChangeAlpha(currentAlpha);

            yield return new WaitForSeconds(0.5f);

            while (currentAlpha > 0f)
            {
                // Starting from full alpha, the fade takes 100 frames.
                currentAlpha = currentAlpha - StepAlphaDelay > 0f ? currentAlpha - StepAlphaDelay : 0f;

                ChangeAlpha(currentAlpha);

                yield return null;
            }
        }

        /// <summary>
        /// Restarting stops the running coroutine but keeps currentAlpha, so hits stack: a hit
        /// while alpha is 0.3 raises it to 0.7.
        /// </summary>
        public void Render()
        {
            if (damageCoroutine != null)
            {
                StopCoroutine(damageCoroutine);
                damageCoroutine = null;
            }

            damageCoroutine = RenderImpl();

            StartCoroutine(damageCoroutine);
        }
    }
}
