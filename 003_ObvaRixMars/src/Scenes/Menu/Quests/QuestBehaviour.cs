/*
 * Draws one quest card from the quest data that QuestManagerBehaviour pushes into UpdateQuests.
 * When no reward is ready, the card shows progress toward the quest's reward. When a reward is
 * ready, it shows that reward with a full bar and a claim prompt. The button forwards a claim to
 * the manager only in that second state.
 */
using System;
using JetBrains.Annotations;
using ObvaRix.Mars.Scenes.Menu;
using ObvaRix.Mars.Util;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Models.DailyRewards;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;

namespace ObvaRix.Mars.Scenes.Menu.Quests {
    public class QuestBehaviour : MonoBehaviour {
      [SerializeField] private Image rewardImage = null;
      [SerializeField] private Text rewardDiscription = null;

      [SerializeField] private Text sliderText = null;
      [SerializeField] private Slider progressSlider = null;

      [SerializeField] private Button getRewardButton = null;
      [SerializeField] private GameObject enableObject = null;

      private bool canGetReward;

      [UsedImplicitly]
      private void Awake() {
        this.getRewardButton.OnClickAsObservable().Subscribe(_ => GetRevardIfPossible()).AddTo(this);
        // With the slider range set to 0..1, UpdateQuests can assign the progress fraction
        // directly.
        this.progressSlider.maxValue = 1;
        this.progressSlider.minValue = 0;
      }

      public void UpdateQuests(QuestsDataDef quests) {
        // Incomplete data hides the whole card instead of drawing part of it.
        if (quests == null || quests.Quest == null || quests.Quest.Reward == null) {
          WxLogger.Err($"quest's data fail '{quests}'");
          this.gameObject.SetActive(false);
          return;
        }

        // A reward counts as claimable only when ActualReward is a non-empty array. That flag
        // drives both the highlight object and the button.
        this.canGetReward = quests.ActualReward != null && quests.ActualReward.Length > 0;
        this.enableObject.SetActive(this.canGetReward);

        if (!this.canGetReward) {
          var text = quests.Quest.Reward.GetTextQuestRevard();
          var icon = MenuItemStorageBehaviour.Instance.GetDailyRewardsIcon(quests.Quest.Reward.GetGiftType());

          // The fraction is clamped to 0..1. For example, 3 of 5 gives 0.6 with the text "3/5",
          // and 7 of 5 fills the bar.
          this.progressSlider.value = Mathf.Clamp((float)quests.Count / quests.Quest.Count, 0, 1);
          this.sliderText.text = $"{quests.Count}/{quests.Quest.Count}";
          this.rewardDiscription.text = text;
          this.rewardImage.sprite = icon;
        }
        else {
          var text = quests.ActualReward.GetTextQuestRevard();
          var icon = MenuItemStorageBehaviour.Instance.GetDailyRewardsIcon(quests.ActualReward.GetGiftType());

          this.progressSlider.value = 1;
          this.sliderText.text = _.GetString("Get Reward").ToUpper();
          this.rewardDiscription.text = text;
          this.rewardImage.sprite = icon;
        }
      }

      /// <summary>
      /// Taps do nothing unless the last UpdateQuests found a claimable reward.
      /// </summary>
      private void GetRevardIfPossible() {
        if (this.canGetReward) {
          SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
          QuestManagerBehaviour.Instance.GetQuestRevard();
        }
      }
    }
}
