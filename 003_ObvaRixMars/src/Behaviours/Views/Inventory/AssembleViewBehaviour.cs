/*
 * Shows a crafting progress panel that fills a slider over a given number of seconds and lets the
 * player cancel. Render with non-zero seconds opens the panel, hides the inventory notification of
 * the InventoryBehaviour on the same object, and restarts the fill coroutine. CloseAssemblePanel
 * hides the panel and stops the fill. A cancel click closes the panel before notifying
 * CancelListener subscribers. Assembling is set by Render and cleared only by closing; the fill
 * finishing on its own does not reset it.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Util;
using UniRx;

namespace ObvaRix.Mars.Behaviours.Views.Inventory {
    public class AssembleViewBehaviour : MonoBehaviour {
        [SerializeField]
        private GameObject assemblePanelObject;

        [SerializeField]
        private Slider progressSlider;

        [SerializeField]
        private Text progressText;

        [SerializeField]
        private Image itemImage;

        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private Text assemblingText;

        private IEnumerator renderCoroutine;

        private readonly ISubject<Unit> cancelSubject = new Subject<Unit>();

        public IObservable<Unit> CancelListener => cancelSubject;

        public bool Assembling {get; private set;}
        public void Render(float seconds = 0, Sprite sprite = null) {
            // Zero seconds does nothing, leaving any running progress as it is. A null sprite
            // keeps the previous image.
            if(!seconds.IsZeroFloat()) {
                if(null != sprite) { itemImage.sprite = sprite; }

                GameObjects.Active(assemblePanelObject);
                RenderAssembleProgress(seconds);
                Assembling = true;
            }
        }

        [UsedImplicitly]
        private void Start() {
            assemblingText.text = _.GetString("Crafting").ToUpper() + "...";
            cancelButton.onClick.AsObservable()
              .Subscribe(_ => {
                  CloseAssemblePanel();
                  cancelSubject.OnNext(Unit.Default);
                  Scenes.SharedElements.Sounds.SoundsManagerBehaviour.PlaySound(Navigation.WxScene.Hive,
                      Scenes.SharedElements.Sounds.Sound.ButtonClick);
              });
        }

        ///<summary>Render the progress bar by time</summary>
        private void RenderAssembleProgress(float seconds) {
            // Requires an InventoryBehaviour on the same GameObject.
            var behaviour = GetComponent<InventoryBehaviour>();
            var notification = behaviour.InventoryNotificationObject;

            notification.SetActive(false);

            // Stopping an earlier run first keeps a single fill active, so rendering again
            // restarts from zero.
            if(renderCoroutine != null) {
                StopCoroutine(renderCoroutine);
                renderCoroutine = null;
            }

            renderCoroutine = DoRenderProgressEffect(seconds);
            StartCoroutine(renderCoroutine);
        }

        private IEnumerator DoRenderProgressEffect(float time) {
            var currentTime = 0f;
            progressSlider.value = 0f;

            while(progressSlider.value < 1) {
                // Fill is elapsed time over duration: at 0.5 of 2 seconds it is 0.25, shown as
                // 25%. Lerp clamps at 1, which ends the loop on the first frame at or past the
                // duration.
                progressSlider.value = Mathf.Lerp(0, 1, currentTime / time);
                progressText.text = Mathf.Round(progressSlider.value * 100) + "%";

                // Time advances after drawing, so the first frame always shows 0%.
                currentTime += Time.deltaTime;
                yield return null;
            }

            renderCoroutine = null;
        }

        public void CloseAssemblePanel() {
            GameObjects.NotActive(assemblePanelObject);

            Assembling = false;

            if(renderCoroutine != null) {
                StopCoroutine(renderCoroutine);
                renderCoroutine = null;
            }
        }
    }
}
