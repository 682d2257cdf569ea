/*
 * Drives a placed trap's visuals: the mesh fades in or out, a blink object toggles, and two
 * circles are drawn. blastCircle jumps to the full radius, while timerCircle grows to it over the
 * fuse time as a timer sound repeats ever faster. The running circle coroutine is kept so
 * CleanCircles can stop it and zero both scales; hiding the trap does this too.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Sources.Behaviours.Items
{
    public class TrapBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Transform meshTransform;

        [SerializeField]
        private GameObject blinkObject;

        [SerializeField]
        private GameObject blobObject;

        [SerializeField]
        private Transform blastCircle;

        [SerializeField]
        private Transform timerCircle;

        [SerializeField]
        private AudioSource audioSource;

        private IEnumerator drawCircleRoutine;

        public bool IsVisible { get; private set; }

        public bool IsBlinkEnabled { get; private set; }

        public TrapBehaviour()
        {
        }

        [UsedImplicitly]
        private void Start()
        {
            // Traps count as visible from their first frame until Visible(false) is called.
            IsVisible = true;
        }

        public void Visible(bool isVisible)
        {
            IsVisible = isVisible;
            var actionRoutine = isVisible
                ? OpacityShaderAction.DoFadeIn(meshTransform)
                : OpacityShaderAction.DoFadeOut(meshTransform);

            blobObject.SetActive(isVisible);
            StartCoroutine(actionRoutine);

            if (!isVisible)
            {
                CleanCircles();
            }
        }

        public void Blink(bool isEnable)
        {
            IsBlinkEnabled = isEnable;
            if (isEnable)
            {
                GameObjects.Active(blinkObject);
            }
            else
            {
                GameObjects.NotActive(blinkObject);
            }
        }

        public void DrawCircles(float time, float radius)
        {
            var circlesActualScale = radius.ToVector3();
            blastCircle.localScale = circlesActualScale;
            timerCircle.localScale = Vector3.zero;
            drawCircleRoutine = Draw(time, radius);
            StartCoroutine(drawCircleRoutine);
        }

        public void CleanCircles()
        {
            // Does nothing unless DrawCircles has stored a routine; a routine that already
            // finished is still stored, so its circles are zeroed too.
            if (drawCircleRoutine != null)
            {
                StopCoroutine(drawCircleRoutine);
                drawCircleRoutine = null;
                blastCircle.localScale = Vector3.zero;
                timerCircle.localScale = Vector3.zero;
            }
        }

        private IEnumerator Draw(float time, float radius)
        {
            var timer = 0f;
            var step = time / 1.75f; //1 step
            var curentStep = 0f;
            while (timer < time && null != timerCircle)
            {
                timer += Time.deltaTime;

                // A beep plays once timer passes curentStep and the previous sound has ended, and
                // each beep divides step by 1.75 again. With time 3.5 the marks fall near 1.14,
                // 1.80 and 2.17 and converge on about 0.76 of time, after which beeps play back to
                // back.
                if (timer > curentStep && !audioSource.isPlaying)
                {
                    step = step / 1.75f; //next step
                    curentStep += step;
                    SoundsManagerBehaviour.PlaySound(Sound.BombTimer, audioSource, scene: WxScene.Hive, distance: 20f);
                }

                var currentScale = Mathf.Lerp(0f, radius, timer / time);
                timerCircle.localScale = currentScale.ToVector3();
                yield return null;
            }

            // Skipped if the timer circle was destroyed mid-fuse; otherwise snaps it to the full
            // radius, covering the last frame's shortfall.
            if (null != timerCircle)
            {
                timerCircle.localScale = radius.ToVector3();
            }
        }
    }
}
