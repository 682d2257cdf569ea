/*
 * A coroutine that steps a Text from one integer to another in fixed ticks of 0.05 seconds. It
 * formats each value and can fire a scale animation on each tick.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Settings;

namespace ObvaRix.Mars.Util
{
    public static class DynamicRecounting
    {
        private const float SpeedRecount = 0.05f;

        public static IEnumerator Recounting(Text text, int endValue, int startValue = 0, TimeSpan duration = default(TimeSpan),
            Func<int, string> forEach = null, float delay = 0f, bool isScaling = false)
        {
            forEach = forEach ?? (x => Strings.GetFormatedNumber(x));

            // A zero duration counts as unset and becomes one second.
            if (duration == default(TimeSpan))
            {
                duration = TimeSpan.FromSeconds(1);
            }

            // One second gives 20 steps, so counting from 0 to 100 adds 5 per step.
            var allSteps = (float) duration.TotalSeconds/SpeedRecount;
            var deltaValue = endValue - startValue;
            var deltaValuePerStep = deltaValue/allSteps;

            float nextValue = startValue;

            yield return new WaitForSeconds(delay);
            // Stops once the converted value reaches endValue or the Text is gone. Equal start and
            // end values skip the loop entirely.
            while (RichNumber.ToInt(nextValue) != endValue && text != null)
            {
                nextValue += deltaValuePerStep;
                // Clamps any overshoot from the fractional step to endValue, so the loop can end.
                if ((deltaValuePerStep < 0f && nextValue < endValue) ||
                    (deltaValuePerStep > 0f && nextValue > endValue))
                {
                    nextValue = endValue;
                }

                text.text = forEach(RichNumber.ToInt(nextValue));
                if (isScaling)
                {
                    // Each tick needs an Animator on the Text when scaling is on. A trigger the
                    // animator has not yet taken is cleared before it is set for this step.
                    text.GetComponent<Animator>().ResetTrigger("IsScale");
                    text.GetComponent<Animator>().SetTrigger("IsScale");
                }

                yield return new WaitForSeconds(SpeedRecount);
            }
        }
    }
}
