/*
 * Loads the quest state from the server and hands it to the quest card. A claim requests the
 * reward, merges the result into the meta data and logs it for analytics. Finishing or failing a
 * claim re-runs Init, so the card refreshes. workingDisposable serves as a busy flag shared by
 * both requests.
 */
using System;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Quests;
using ObvaRix.Mars.Util;
using ObvaRix.Mars.Models.Quests;
using ObvaRix.Mars.Analytics;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Scenes.SharedElements.Sounds;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Scenes.Menu;

namespace ObvaRix.Mars.Scenes.Menu.Quests {
    public class QuestManagerBehaviour : MonoBehaviour {
      /// <summary>
      /// Non-null while a fetch or claim subscription is active. GetQuestRevard refuses to start
      /// while it is set.
      /// </summary>
      private IDisposable workingDisposable;
      [SerializeField] private QuestBehaviour questBehaviour = null;

      public static QuestManagerBehaviour Instance { get; private set; }

      private void Awake() {
        Instance = this;
      }

      private void Start() {
        Init();
      }

      /// <summary>
      /// Any earlier request is disposed before the fetch. Both the error path and completion clear
      /// the flag, so a later claim is allowed.
      /// </summary>
      public void Init() {
        this.ClearDisposible();
        this.workingDisposable = Executor.Execute<QuestsDataDef>(new GetQuestsRequest()).Subscribe(this.UpdateQuests, ex => {
          WxLogger.Err(ex);
          this.ClearDisposible();
        }, this.ClearDisposible).AddTo(this);
      }

      private void UpdateQuests(QuestsDataDef quests) {
        if (null != this.questBehaviour) {
          this.questBehaviour.UpdateQuests(quests);
        }
      }

      /// <summary>
      /// Ignored while another request is active. The Init call on error or completion clears the
      /// flag through a new fetch.
      /// </summary>
      public void GetQuestRevard() {
        if (null == this.workingDisposable) {
          SoundsManagerBehaviour.PlaySoundNotDuplicate(WxScene.Menu, Sound.ButtonClick);
          this.workingDisposable = Executor.Execute<QuestRevard>(new GetQuestRevard()).Subscribe(x => {
            MetaManager.Instance.MetaData.UpdateValue(x);
            AnalyticsWrapper.LogGetRewardFromQuest(x);
          }, ex => {
            WxLogger.Err(ex);
            this.Init();
          }, this.Init).AddTo(this);
        }
      }

      private void ClearDisposible() {
        this.workingDisposable.DisposeSafe();
        this.workingDisposable = null;
      }
    }
}
