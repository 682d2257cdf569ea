/*
 * Runs the matchmaking wait panel. It rotates localized gameplay tips with a slide animation,
 * shows an approximate wait time with a running timer, and shows or hides a cancel button for the
 * search. Cancel visibility depends on three things: the search state from SearchMatchManager, the
 * mode being searched, and a one-shot delay timer. It is recomputed whenever the state or that
 * timer changes. ShowApproximate starts the wait and delay timers; HideApproximate stops the wait
 * timer and also runs when that timer completes.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using UniRx;

using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Scenes.SharedElements;
using ObvaRix.Mars.Scenes.SharedElements.Popups;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;


namespace ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting
{
    public class FindGameViewBehaviour : MonoBehaviour
    {
        [SerializeField] private Text titleText;
        [SerializeField] private Text approximateText;

        [SerializeField] private TimerBehaviour timerBehaviour;
        [SerializeField] private Button cancelButton;
        [SerializeField] private Text buttonText;
        
        [Header("Tipps Layout")]
        [SerializeField] private Button tippsPanelButton;
        [SerializeField] private Image tippsImage;
        [SerializeField] private Text tippsText;
        [SerializeField] private Text nextText;
        [SerializeField] private Sprite[] tippsSprite;
        /// <summary>
        /// Localized tip texts, indexed in parallel with tippsSprite, so the sprite and text at the
        /// same index form one tip.
        /// </summary>
        List<string> hints;

        /// <summary>
        /// Subscription to the running wait timer, replaced on each ShowApproximate and disposed by
        /// HideApproximate.
        /// </summary>
        private IDisposable timer;
        private Animator animator;

        private void Awake()
        {
            // The list is built in Awake, which runs before Start, so GetNextTipp in Start always
            // finds it filled.
            hints = new List<string>()
            {
                "Craft powerful weapons from spare parts and basic guns".GetString(),
                "You can select which weapons you can craft by accessing “collection” menu".GetString(),
                "Any crafted weapon have better damage than basic guns (grey)".GetString(),
                "There are 6 types of range weapons in the Last Stand, each with their own advantages and disadvantages".GetString(),
                "You can upgrade your crafting blueprints via collection menu. The higher the weapon level, the higher its efficiency".GetString(),
                "Ammo boxes contain ammo for every type of weapon you have in your inventory".GetString(),
                "Use shotguns to close the distance and deliver a final blow. One well-placed shot is all you need to take down the enemy".GetString(),
                "Sniper rifles excel at long range. They provide good accuracy and massive damage".GetString(),
                "Assault rifles are precise and deadly at mid-to-long ranges. They are designed to neutralize target before it can come close to shooter".GetString(),
                "Pistols provide high reliable damage and doesn’t hinder combat movement speed. It is an ultimate weapon for a skilled player".GetString(),
                "SMGs are best when used in close quarters and mid-range with their steady stream of bullets pinning down the enemy".GetString(),
                "Machine Guns are heavy but deadly. They are ambush and defensive weapons capable of dealing extreme damage to any unlucky to come close".GetString(),
                "Weapons are most accurate when enemy and targeting line are aligned".GetString(),
                "Most weapons lose accuracy when fired for too long. Machine Guns, on the other hand, GAIN precision while firing on enemy".GetString(),
                "Bushes provide invisibility as long as you remain within their borders. Other players still can hear you moving".GetString(),
                "Bushes, fences and buildings provide cover for ambushes".GetString()
            };
            cancelButton.OnClickAsObservable().Subscribe(_ => CancelSearchMatch()).AddTo(this);
            var searchMan = SearchMatchManager.Instance;
            // Each change of the search state recomputes cancel visibility on the main thread,
            // because the recompute activates or deactivates a UI GameObject.
            searchMan.SearchingStateObservable.SubscribeOnMainThread()
                .Subscribe(_ => UpdateVisibleCancelButtonIfPossible()).AddTo(this);            
        }

        private void Start()
        {
            // Sets the initial visibility before any state change arrives.
            UpdateVisibleCancelButtonIfPossible();

            animator = this.GetComponent<Animator>();
            
            titleText.text = "Find game".GetString().ToUpper();
            nextText.text = "Tap to next tip".GetString().ToUpper();
            buttonText.text = "Cancel".GetString().ToUpper();

            GetNextTipp();

            tippsPanelButton.onClick.AsObservable().Subscribe(x =>
            {
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick, false);
                // Slide is set to play the outgoing animation; 0.25 seconds later the next tip is
                // swapped in and the flag is cleared, so the content changes mid-animation.
                animator.SetBool("Slide", true);
                
                Observable.Timer(TimeSpan.FromSeconds(0.25)).Subscribe(y =>
                {
                    GetNextTipp();
                    animator.SetBool("Slide", false);
                });
            });
            
        }
        
        /// <summary>
        /// Advances the tip index stored in PrefsStorage by one and wraps to zero, so the rotation
        /// continues across views. Example with 16 sprites: a stored 15 gives 16, which is not
        /// below 16, so index 0 is shown and saved. A stored -3 gives -2, which Math.Max raises to
        /// 0. With no sprites, nothing changes.
        /// </summary>
        private void GetNextTipp()
        {
            if (tippsSprite.Length == 0) return;
            int index = Math.Max(PrefsStorage.Instance.LastHintIndex + 1, 0);
            index = tippsSprite.Length <= index ? 0 : index;

            tippsImage.sprite = tippsSprite[index];
            tippsText.text = hints[index];

            PrefsStorage.Instance.LastHintIndex = index;
        }

        public void HideApproximate()
        {
            timer.DisposeSafe();
        }

        /// <summary>
        /// Writes the estimate text from searchTime, restarts the wait timer with formatingTime
        /// building its label, and keeps the cancel button hidden until searchTime has passed.
        /// Timer errors are logged, and completion calls HideApproximate.
        /// </summary>
        public void ShowApproximate(long searchTime, long maxTimer, Func<long, string> formatingTime)
        {
            var text = string.Format( "{0} {1}", "Approximate wait time:".GetString(), Strings.GetEstimateTime(searchTime) );
            approximateText.text = text;
            timer.DisposeSafe();
            timer = timerBehaviour.StartTimer( maxTimer, formatingTime).Subscribe( _ => {}, ex => ex.Err(), HideApproximate );
            SetTimerForWaiting(searchTime);
        }
        

        IDisposable vieibleCancelButtonTimer;
        /// <summary>
        /// While this delay is pending, vieibleCancelButtonTimer is non-null and the cancel button
        /// stays hidden. A new call replaces any earlier delay. When the delay fires, the field is
        /// nulled before visibility is recomputed. Example: 30000 lets the button appear 30 seconds
        /// later, if the search is still in WaitMatch.
        /// </summary>
        private void SetTimerForWaiting(long timeInMiliseconds)
        {
            vieibleCancelButtonTimer.DisposeSafe();
            vieibleCancelButtonTimer = Observable.Timer(TimeSpan.FromMilliseconds(timeInMiliseconds))
                .SubscribeOnMainThread()
                .Subscribe(_ =>
                {
                    vieibleCancelButtonTimer.DisposeSafe();
                    vieibleCancelButtonTimer = null;
                    UpdateVisibleCancelButtonIfPossible();
                }, ex => ex.Err()).AddTo(this);
        }
        
        private void UpdateVisibleCancelButtonIfPossible()
        {
            var searchMan = SearchMatchManager.Instance;
            // Visible only when no delay is pending, the manager is in WaitMatch and the mode
            // being searched is not Duo; every other combination hides it.
            cancelButton.gameObject.SetActive(vieibleCancelButtonTimer == null
                                              && searchMan.SearchingState == SearchMatchManager.SearchState.WaitMatch
                                              && searchMan.FindingMatchMode != MatchMode.Duo);
        }


        private void CancelSearchMatch()
        {
            var searchMan = SearchMatchManager.Instance;
            // The interactable flag blocks repeated cancel requests. It is cleared before the
            // request and restored on the next value, on error after logging, or on completion.
            if(cancelButton.interactable)
            {
                cancelButton.interactable = false;
                SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick, false);
                searchMan.CancelSearchGame().Subscribe(_ => cancelButton.interactable = true, ex => { ex.Err(); cancelButton.interactable = true; },
                    () => cancelButton.interactable = true);
            }            
        }
    }
}
