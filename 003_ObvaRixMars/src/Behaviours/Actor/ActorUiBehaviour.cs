/*
 * Drives the world-space UI attached to an actor. The layout turns to face the main camera every
 * frame, damage numbers come from a pool of 12 text objects each returned after 2 seconds, a
 * radial cooldown fill runs as a coroutine, and ally health and armor bars show scaled values. The
 * indicator object is toggled only for the player's own actor, while the fill and ImportantLock
 * run for any actor. ImportantLock is set by an important fill or by LockShooting, and cleared
 * when a fill completes or shooting is unlocked.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Scenes.Hive.Ui;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorUiBehaviour : MonoBehaviour
    {
        private const int BufferSize = 12;
        private const float DamageIndicatorLiveTime = 2f;
        
        [SerializeField]
        private Transform layoutTransform;

        [SerializeField]
        private GameObject cooldownIndicatorObject;

        [SerializeField]
        private Image cooldownIndicatorImage;

        [SerializeField]
        private GameObject damageCountTextObject;
        
        [Header("Ally Properties"), SerializeField]
        private GameObject allyLayout;
        
        [SerializeField]    
        private Text allyNameText;
        
        [SerializeField]
        private Slider healthSlider;
        
        [SerializeField]
        private Slider armorSlider;

        public bool ImportantLock { get; private set; }
        
        /// <summary>
        /// Running fill coroutine, or null; each new fill stops the previous one first.
        /// </summary>
        private IEnumerator renderRoutine;
        private Camera mainCamera;
        private ObjectBuffer textBuffer;

        [UsedImplicitly]
        private void Start()
        {
            mainCamera = Camera.main;
            textBuffer = new ObjectBuffer(damageCountTextObject, BufferSize);
            textBuffer.Fill(null);
        }

        [UsedImplicitly]
        private void OnDestroy()
        {
            if (textBuffer != null)
            {
                textBuffer.Clear();
                textBuffer = null;
            }
        }

        [UsedImplicitly]
        private void Update()
        {
            layoutTransform.LookAt(mainCamera.transform);
        }

        /// <summary>
        /// Damage texts are parented to the facing layout so they turn with it; nothing is shown
        /// when the pool hands back null.
        /// </summary>
        public void RenderDamage(string value, Color color, bool isCritical = false, bool isMiss = false)
        {
            var damageText = textBuffer.Instantiate(Vector3.zero, Quaternion.identity, null);
            if (null != damageText)
            {
                var damageUiBehaviour = damageText.GetComponent<DamageUiBehaviour>();
                damageText.transform.SetParent(layoutTransform);
                damageUiBehaviour.Init(mainCamera.transform, value, color, isCritical, isMiss);
                textBuffer.Destroy(this, damageText, DamageIndicatorLiveTime);
            }
        }

        /// <summary>
        /// Zero seconds cancels any fill and hides the indicator; any other value restarts the fill
        /// from empty over that many seconds.
        /// </summary>
        public void RenderProgress(float seconds, bool importantLock = false)
        {
            if (RichNumber.IsZeroFloat(seconds))
            {
                if (null != renderRoutine)
                {
                    StopCoroutine(renderRoutine);
                    renderRoutine = null;
                }

                if (GetComponent<ActorBehaviour>().Self)
                    cooldownIndicatorObject.SetActive(false);
            }
            else
            {
                if (null != renderRoutine)
                {
                    StopCoroutine(renderRoutine);
                    renderRoutine = null;
                }

                if (GetComponent<ActorBehaviour>().Self)
                    cooldownIndicatorObject.SetActive(true);

                renderRoutine = DoRenderProgressEffect(seconds, importantLock);
                StartCoroutine(renderRoutine);
            }
        }

        /// <summary>
        /// Locking, the default, stops the fill, hides the indicator and sets ImportantLock.
        /// Unlocking leaves any fill running, shows the indicator and clears ImportantLock.
        /// </summary>
        public void LockShooting(bool isUnlock = false)
        {
            if (null != renderRoutine && !isUnlock)
            {
                StopCoroutine(renderRoutine);
                renderRoutine = null;
            }

            if (GetComponent<ActorBehaviour>().Self)
                cooldownIndicatorObject.SetActive(isUnlock);

            ImportantLock = !isUnlock;
        }

        /// <summary>
        /// For example, 45 of 60 health on a slider with maxValue 100 gives 75, while 1 of 300
        /// gives 0.33, rounded up to 1.
        /// </summary>
        public void RenderAllyLayout(int health, int maxHealth, int armor, int maxArmor, string name)
        {
            // Scales each value to its slider's range, rounding up so any remaining amount stays visible.
            var healthPercents = Mathf.CeilToInt(health * healthSlider.maxValue / maxHealth);
            var armorPercents = Mathf.CeilToInt(armor * armorSlider.maxValue / maxArmor);
            
            RenderAllyLayout(healthPercents, armorPercents, name);
        }
        
        /// <summary>
        /// A value of zero or less hides that slider instead of setting it.
        /// </summary>
        private void RenderAllyLayout(int health, int armor, string name)
        {
            if (!allyLayout.activeSelf)
                allyLayout.SetActive(true);

            allyNameText.text = name;
            if (health <= 0) GameObjects.NotActive(healthSlider.gameObject);
            else healthSlider.value = health;
            
            if (armor <= 0) GameObjects.NotActive(armorSlider.gameObject);
            else armorSlider.value = armor;
        }

        /// <summary>
        /// The fill is elapsed time over total time, clamped at 1 by Lerp, so a 2 s run at 60 fps
        /// ends after about 121 frames and then clears ImportantLock and the handle. Stopping the
        /// coroutine early skips that cleanup and leaves ImportantLock as it was.
        /// </summary>
        private IEnumerator DoRenderProgressEffect(float time, bool isImportant)
        {
            var currentTime = 0f;
            ImportantLock = isImportant;
            
            cooldownIndicatorImage.fillAmount = 0f;
            while (cooldownIndicatorImage.fillAmount < 1f)
            {
 
                cooldownIndicatorImage.fillAmount = Mathf.Lerp(0f, 1f, (currentTime/time));
                currentTime += Time.deltaTime;
 
                yield return null;
            }
            renderRoutine = null;
            ImportantLock = false;

            if (GetComponent<ActorBehaviour>().Self)
                cooldownIndicatorObject.SetActive(false);
        }
    }
}
