/*
 * Fills the end-of-match results screen from a HiveResults value. Render picks the win or lose
 * layout by place, counts up experience, soft currency and rating, lights the honor markers, and
 * shows either the local actor or the killer with health, armor, outfit and weapon. The ad button
 * set up in Render posts an ad reward request and, on success, recounts experience and soft
 * currency to include the bonus. Start wires the exit and details buttons, and the details button
 * only acts once Render has filled detailsJson.
 */
using System;
using System.Collections;
using System.Linq;
using JetBrains.Annotations;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Behaviours.Utils;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets.Meta;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Models;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Models.Match;
using ObvaRix.Mars.Models.Meta;
using ObvaRix.Mars.Models.World;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Scenes.Menu.Customization;
using ObvaRix.Mars.Scenes.Menu.Matching;
using ObvaRix.Mars.Scenes.Menu.Matching.MatchSetting;
using ObvaRix.Mars.Scenes.Menu.Rank;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Services;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Storage.Items;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
    public class ResultsLayoutBehaviour : MonoBehaviour
    {
        #region SerializeField
        [SerializeField] private GameObject layout;
    
        [SerializeField] private GameObject winLayout;
        [SerializeField] private GameObject loseLayout;

        [SerializeField] private Text placeText;
        [SerializeField] private Text killsText;
        [SerializeField] private Text expText;
        [SerializeField] private Text softText;
        [SerializeField] private Text ratingText;
        [SerializeField] private GameObject[] honorItems;

        [SerializeField] private Button exitButton;

        [Header("Localization")]

        [SerializeField] private Text winTitleText;
        [SerializeField] private Text winNotifyText;

        [SerializeField] private Text loseTitleText;
        [SerializeField] private Text loseNotifyText;

        [SerializeField] private Text killsNameText;
        [SerializeField] private Text placeNameText;

        [SerializeField] private Text killedText;

        [Header("Details")]

        [SerializeField] private GameObject detailsLayout;
        [SerializeField] private Text detailsText;

        [SerializeField] private Button detailsButton;
        [SerializeField] private Button detailsCloseButton;

        [Header("Actor Info")]

        [SerializeField] private GameObject killerLayout;

        [SerializeField] private GameObject itemObject;
        [SerializeField] private GameObject itemLevelObject;

        [SerializeField] private Text actorNameText;
        [SerializeField] private Text actorLevelText;
        [SerializeField] private Text actorWeaponText;
        [SerializeField] private Text itemLevelText;
        [SerializeField] private Text actorRatingText;

        [SerializeField] private Image rarityImage;
        [SerializeField] private Image itemImage;
        [SerializeField] private Image actorFlagImage;

        [SerializeField] private Text healthText;
        [SerializeField] private DynamicSlider healthSlider;

        [SerializeField] private Text armorText;
        [SerializeField] private DynamicSlider armorSlider;

        [SerializeField] private ManikinCustomizationManagerBehaviour actorManikinBehaviour;

        [SerializeField] private Image bottomImage;

        [SerializeField] private Image rankImage;
        [SerializeField] private Image currentRankImage;

        [SerializeField] private Transform handTransform;

        [SerializeField] private SingleAdButtonBehaviour adButton;
        [SerializeField] private Text adPercentText;
        [SerializeField] private Text adAndText;

        #endregion

        #region Lifecycle

        /// <summary>
        /// Hex colors passed through TryParseColor for the lose state; the win state uses
        /// Color.white and Color.black instead.
        /// </summary>
        private const string LoseBottomColor = "#9C2020";
        private const string LoseTextColor = "#FF5959";
        /// <summary>
        /// Animator integer parameter for the manikin's weapon pose; RenderKillerItem writes 0
        /// first, and that value stays when no item definition is found.
        /// </summary>
        private const string AnimationWeaponType = "WeaponType";
        /// <summary>
        /// Compared against ItemDef.Subkind; items with this subkind are shown in the item panel
        /// but get no weapon model in the hand.
        /// </summary>
        private const string TrapSubkindKey = "trap";

        public GameObject Layout
        {
            get
            {
                return layout;
            }
        }

        /// <summary>
        /// Set only inside the WxDebug.Apply callback in Render and only when results.Json is
        /// non-null; while it is null or empty the details button does nothing.
        /// </summary>
        private string detailsJson;

        [UsedImplicitly]
        private void Start()
        {
            winTitleText.text = _.GetString("Victory").ToUpper();
            winNotifyText.text = _.GetString("You have won the last stand").ToUpper();

            loseTitleText.text = _.GetString("You are dead").ToUpper();
            loseNotifyText.text = _.GetString("You'll do better next time").ToUpper();

            killsNameText.text = _.GetString("Kills").ToUpper();
            placeNameText.text = _.GetString("Place").ToUpper();

            exitButton.SetText(_.GetString("Exit").ToUpper());

            adAndText.text = _.GetString("And").ToUpper();

            // Leaving the results screen plays the click sound first and then loads the Menu
            // scene.
            exitButton.OnClickAsObservable().Subscribe(_ =>
            {
                SoundsManagerBehaviour.PlaySound(WxScene.Hive, Sound.ButtonClick);
                NavigationManager.Instance.LoadScene(WxScene.Menu);
            });

            detailsButton.OnClickAsObservable().Subscribe(_ =>
            {
                if (!string.IsNullOrEmpty(detailsJson))
                {
                    // The raw JSON is both copied to the clipboard and shown in the details panel.
                    UniClipboard.SetText(detailsJson);
                    detailsText.text = detailsJson;
                    GameObjects.Active(detailsLayout);
                }
            });

            detailsCloseButton.OnClickAsObservable().Subscribe(_ => GameObjects.NotActive(detailsLayout));

            // The details button is activated only through this callback; otherwise it keeps
            // whatever active state the scene gives it.
            WxDebug.Apply(() =>
            {
                GameObjects.Active(detailsButton);
            });
        }

        #endregion

        #region Logic

        /// <summary>
        /// Order matters here: the win and lose layouts, the zeroed texts and the hidden item panel
        /// are set before the count-up coroutines start and before RenderKillerItem may reactivate
        /// the panel.
        /// </summary>
        public void Render(HiveResults results)
        {
            WxDebug.Apply(() =>
            {
                if (results.Json != null)
                {
                    detailsJson = results.Json;
                    WxLogger.Info(Json.AsJsonStringUnsafe(results, Formatting.Indented));
                    WxLogger.Info(results.Json);
                }
            });

            // Honor of 5 or more, the top of the 0 to 5 range RenderHonor accepts, adds one to the
            // stored good-game count.
            if (results?.Honor != null && results.Honor >= 5)
            {
                PrefsStorage.Instance.CountGoodGame++;
            }

            // Coop or PvP is decided from the stored hive and selects which match settings supply
            // the ad coefficient.
            var matchMode = SimpleStorage.Instance.Db.Hive.IsCoop() ? MatchMode.Coop : MatchMode.PvP;

            var matchSettings = MatchSettingsManagerBehaviour.Instance.LastValue.GetSettings(matchMode);
            // The ad bonus percent is the part of the coefficient above 1; for example, a
            // coefficient of 1.25 gives (0.25 × 100) = 25, shown as +25%.
            var reward = (int) ((matchSettings.Coefficient - 1) * 100).ToInt();

            if (null != adPercentText)
            {
                adPercentText.text = $"+{reward}%";
            }

            // InitAdButton returns an empty stream when the button is hidden, so ShowedAd never
            // runs; otherwise ShowedAd runs once, after the ad has been shown.
            adButton.InitAdButton().Subscribe(_ =>
            {
                ShowedAd(results);
            });

            var db = SimpleStorage.Instance.Db;

            // Only first place is a win; every other place uses the lose layout and the killer
            // details.
            var isWin = results.Place == 1;
            var worldProvider = WorldProvider.Instance;

            var itemStorage = MenuItemStorageBehaviour.Instance;

            SoundsManagerBehaviour.PlaySound(WxScene.Hive, isWin ? Sound.MatchWin : Sound.MatchDefeat);

            winLayout.SetActive(isWin);
            loseLayout.SetActive(!isWin);
            GameObjects.NotActive(itemObject);

            // The texts start at 0 so the count-ups animate from a visible zero; the rating is
            // counted only after its delta is computed further down.
            expText.text = softText.text = ratingText.text = "0";

            StartCoroutine(DynamicRecounting.Recounting(expText, results.Exp, forEach: x => $"+{Strings.GetFormatedNumber(x)}"));
            StartCoroutine(DynamicRecounting.Recounting(softText, results.Soft, forEach: x => $"+{Strings.GetFormatedNumber(x)}"));
            StartCoroutine(RenderHonor(honorItems, results.Honor));

            // A win shows the local actor and a loss shows the killer. Both the hive entry and the
            // world actor are looked up by that id, and either may be null.
            var actorId = isWin ? results.Identity : results.Killer;

            var hiveActor = db.Hive.Actors.FirstOrDefault(actor => actor.Identity == actorId);
            var worldActor = worldProvider.FindActor(actorId);

            killedText.text = isWin ? _.GetString("You").ToUpper() : _.GetString("Killed by").ToUpper();
            killedText.color = isWin ? Color.white : LoseTextColor.TryParseColor();
            bottomImage.color = isWin ? Color.black : LoseBottomColor.TryParseColor();

            if (!isWin)
            {
                // A killer id of 0 or an empty item id hides the whole killer panel. If the
                // killer's actor records are missing, only the item is rendered.
                if (0 != results.Killer && !string.IsNullOrEmpty(results.ItemId))
                {
                    if (null != hiveActor && null != worldActor)
                    {
                        InitRenderActor(itemStorage, hiveActor);
                        RenderHealthBanner(worldActor.Health, worldActor.Armor);
                        ApplyOutfit(hiveActor);
                    }

                    RenderKillerItem(results.ItemId);
                }
                else
                {
                    killerLayout.SetActive(false);
                }
            }
            else
            {
                // On a win, the item shown is the local actor's active weapon. With no active
                // weapon, the item panel stays hidden from the earlier NotActive call.
                if (null != hiveActor && null != worldActor)
                {
                    InitRenderActor(itemStorage, hiveActor);
                    RenderHealthBanner(worldActor.Health, worldActor.Armor);
                    ApplyOutfit(hiveActor);

                    if (null != worldActor.ActiveWeapon)
                    {
                        var weaponId = worldActor.ActiveWeapon.Id;
                        RenderKillerItem(weaponId);
                    }
                }
            }

            // The local actor's hive entry supplies the rating shown in the actor panel; if that
            // entry is absent, 0 is shown.
            var self = db.Hive.Actors.FirstOrDefault(actor => actor.Identity == results.Identity);

            killsText.text = results.Kills.ToString();
            // Place is shown against the hive actor count; for example, place 3 among 20 actors
            // gives 3/20.
            placeText.text = $"{results.Place}/{db.Hive.Actors.CountSafe()}";

            actorRatingText.text = $"{_.GetString("Rating").ToUpper()}: {self?.Rating ?? 0}";

            // The delta is clamped so the total never drops below zero: with 10 stored points and
            // a match rating of -30, max(0, -20) - 10 gives -10 rather than -30.
            var newRating = Math.Max(0, MetaManager.Instance.MetaData.RatingPoints + results.Rating) -
                            MetaManager.Instance.MetaData.RatingPoints;
            StartCoroutine(DynamicRecounting.Recounting(ratingText, newRating, forEach: Strings.GetFormatedTextForDeltaRating));

            // The current rank icon is taken from the total rating after this match's delta.
            var rankLevel = RankBehaviour.GetRankLevel(MetaManager.Instance.MetaData.RatingPoints + newRating);     
            currentRankImage.sprite = itemStorage.GetRankIcon(rankLevel);

            // The average FPS is both stored in prefs and passed to the finished-game analytics
            // event.
            PrefsStorage.Instance.LastAwerageFps = FpsBehaviour.AwerageFps;
            AnalyticsWrapper.LogFinishedGame(results, FpsBehaviour.AwerageFps);
        }

        /// <summary>
        /// Resets the transform states and unlocks shooting on an actor GameObject, and clears
        /// IsRenderFow only for the local actor. The object needs ActorBehaviour,
        /// ActorTransformBehaviour and ActorUiBehaviour, plus ActorWeaponBehaviour when it is the
        /// local actor.
        /// </summary>
        public void ResetActorStats(GameObject actor)
        {
            var isSelf = actor.GetComponent<ActorBehaviour>().Self;

            actor.GetComponent<ActorTransformBehaviour>().ResetStates();
            actor.GetComponent<ActorUiBehaviour>().LockShooting(false);

            if (isSelf)
            {
                actor.GetComponent<ActorWeaponBehaviour>().IsRenderFow = false;
            }
        }

        /// <summary>
        /// The rank icon here comes from the shown actor's own rating, unlike currentRankImage,
        /// which uses the local player's total after the match.
        /// </summary>
        private void InitRenderActor(MenuItemStorageBehaviour itemStorage, HiveActor hiveActor)
        {
            var rankLevel = RankBehaviour.GetRankLevel(hiveActor.Rating);

            actorNameText.text = hiveActor.DisplayName;
            actorLevelText.text = _.GetString("Level").ToUpper() + " " + hiveActor.Level;
            actorFlagImage.sprite = itemStorage.GetFlagIcon(hiveActor.CountryCode);

            rankImage.sprite = itemStorage.GetRankIcon(rankLevel);
        }

        /// <summary>
        /// Armor of zero or below leaves its text empty while its slider is still set. The armor
        /// slider is then placed relative to the health slider, offset by the width of the health
        /// slider's text transform.
        /// </summary>
        private void RenderHealthBanner(int health, int armor)
        {
            healthText.text = health.ToString();
            armorText.text = armor <= 0 ? string.Empty : armor.ToString();

            healthSlider.SetSliderValue(health);
            armorSlider.SetSliderValue(armor);
            armorSlider.SetSliderPivot(healthSlider.GetComponent<RectTransform>(), healthSlider.TextTransform.sizeDelta.x);
        }

        private void ApplyOutfit(HiveActor actor)
        {
            // Skin names that fail to parse fall back to Head1a, Legs1 and Pullover1.
            var headType = HeadSkinExtensions.GetSkinTypeFromString(actor.HeadSkin) ?? HeadSkin.Head1a;
            var legsType = LegsSkinExtensions.GetSkinTypeFromString(actor.LegsSkin) ?? LegsSkin.Legs1;
            var bodyType = BodySkinExtensions.GetSkinTypeFromString(actor.BodySkin) ?? BodySkin.Pullover1;

            actorManikinBehaviour.SetSkins(headType, legsType, bodyType);
        }

        /// <summary>
        /// Waits for delay seconds, then lights the first points markers one by one, 0.25 s apart.
        /// For example, 3 points with the default delay light markers at 1.5, 1.75 and 2.0 s.
        /// Values outside 0 to 5 show nothing.
        /// </summary>
        private IEnumerator RenderHonor(GameObject[] layouts, int points, float delay = 1.5f)
        {
            yield return new WaitForSeconds(delay);

            if (points < 0 || points > 5)
            {
                yield break;
            }

            var result = layouts.Take(points).ToArray();
            var count = 0;
            while (count < points)
            {
                result[count].GetComponent<Image>().color = Color.white;
                result[count].GetComponent<Animator>().SetTrigger("IsScale");
                
                const float delayTime = 0.25f;
                yield return new WaitForSeconds(delayTime);
                count++;
            }
        }

        /// <summary>
        /// The weapon type is reset to 0 first, so an unknown item id leaves the manikin with that
        /// pose and a hidden item panel.
        /// </summary>
        private void RenderKillerItem(string itemId)
        {
            var killerItemDef = SimpleStorage.Instance.Db.FindItemDef(itemId);
            var animator = actorManikinBehaviour.gameObject.GetComponent<Animator>();

            animator.SetInteger(AnimationWeaponType, 0);

            if (null != killerItemDef)
            {
                var animationKey = killerItemDef.AnimationKey;

                // Trap items skip the hand model but still set the animation key and fill the
                // panel. Other items are instantiated under handTransform with their root collider
                // disabled.
                if (killerItemDef.Subkind != TrapSubkindKey)
                {
                    var killerWeaponPrefab = ItemsStorageBehaviour.Instance.PrefabByDefId(killerItemDef.RootId);

                    var killerWeaponGameObject = Instantiate(killerWeaponPrefab, handTransform);
                    killerWeaponGameObject.GetComponent<WeaponBehaviour>().SetRootColliderEnabled(false);
                }

                animator.SetInteger(AnimationWeaponType, animationKey);

                GameObjects.Active(itemObject);

                var itemStorage = ItemsStorageBehaviour.Instance;
                // Items without a rarity token use RarityToken.Frame.
                var rarity = MetaSettings.Settings.RarityTokens.GetToken(killerItemDef.RootId)?.Rarity ?? RarityToken.Frame;

                actorWeaponText.text = ItemsNamesStorage.GetItemName(killerItemDef.RootId).ToUpper();
                itemLevelText.text = killerItemDef.Level.ToString();
                itemImage.sprite = itemStorage.IconByDefId(killerItemDef.RootId);
                rarityImage.sprite = itemStorage.IconByDefRarity(rarity);

                if (killerItemDef.Level > 0)
                {
                    GameObjects.Active(itemLevelObject);
                    itemLevelText.text = killerItemDef.Level.ToString();
                }
                else
                {
                    GameObjects.NotActive(itemLevelObject);
                }
            }
            else
            {
                GameObjects.NotActive(itemObject);
            }
        }

        /// <summary>
        /// Posts an ad reward request built from the match result through a process view. On
        /// success the totals are recounted with the bonus; on error the exception is only logged.
        /// </summary>
        private void ShowedAd(HiveResults results)
        {
            var rewardForAd = MatchRewardForAd.FromHiveResult(results);

            Executor.Execute<MatchRewardForAdResult>(new PostMatchResultsAdRequest(rewardForAd), false)
                .ToShowPocessView(WxScene.Hive)
                .Subscribe(x =>
                {
                    UpdateSoftAndXp(x, results);
                }, ex =>
                {
                    WxLogger.Err(ex);
                });
        }

        /// <summary>
        /// Counts toward base plus ad bonus and also passes the base amount; for example, 120 exp
        /// with a 60 xp bonus targets 180.
        /// </summary>
        private void UpdateSoftAndXp(MatchRewardForAdResult result, HiveResults hiveResults)
        {
            StartCoroutine(DynamicRecounting.Recounting(expText, hiveResults.Exp + result.AdditionalReward.Xp, hiveResults.Exp, forEach: x => $"+{Strings.GetFormatedNumber(x)}"));
            StartCoroutine(DynamicRecounting.Recounting(softText, hiveResults.Soft + result.AdditionalReward.Soft, hiveResults.Soft, forEach: x => $"+{Strings.GetFormatedNumber(x)}"));
        }
        
        #endregion
    }
}
