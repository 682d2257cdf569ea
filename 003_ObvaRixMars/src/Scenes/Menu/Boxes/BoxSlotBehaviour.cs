using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Scenes.Menu.Navigation;
using ObvaRix.Mars.Settings;
using ObvaRix.Mars.Settings.Meta;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu.Boxes
{
    /// <summary>
    /// One of the menu's box slots: shows the box at its position, locked, unlocking with its time
    /// left, or unlocked. A tap starts unlocking a locked box, offers to skip an unlocking one's
    /// time and opens an unlocked one.
    /// </summary>
    public class BoxSlotBehaviour : MetaPropertyReflectorBehaviour<IEnumerable<BoxDef>>
    {
        [SerializeField] private int position;
        [SerializeField] private Button tapButton;
        [SerializeField] private GameObject boxLayout;
        [SerializeField] private Image boxImage;
        [SerializeField] private GameObject lockedLayout;
        [SerializeField] private TimerBehaviour timerBehaviour;
        [SerializeField] private GameObject unlockedLayout;

        private BoxDef box;

        private BoxStatus status;

        private void Awake()
        {
            tapButton.OnClickAsObservable().Subscribe(_ => Tap()).AddTo(this);
        }

        private void Start()
        {
            Init(x => x.Boxes, x => x.Boxes);
            Init(x => x.VictoryPoints, x => x.VictoryPoints, SpawnIfNeeded);
        }

        protected override void UpdatedPropertyValue(IEnumerable<BoxDef> boxes)
        {
            box = boxes.FirstOrDefault(x => x.Position == position);
            boxLayout.SetActive(box != null);
            timerBehaviour.ResetTimer();
            if (box != null)
            {
                boxImage.sprite = MenuItemStorageBehaviour.Instance.GetBoxIcon(box.Type);
                ShowStatus(box.Status);
                if (box.Status == BoxStatus.Processing)
                {
                    // Once the time is up the box can be opened.
                    timerBehaviour.StartTimer(box.UnlockTimeLeft.Value, Strings.GetChestProccesingTime)
                        .Subscribe(_ => ShowStatus(BoxStatus.Unlock)).AddTo(this);
                }
            }
        }

        private void ShowStatus(BoxStatus value)
        {
            status = value;
            lockedLayout.SetActive(value == BoxStatus.Lock);
            timerBehaviour.gameObject.SetActive(value == BoxStatus.Processing);
            unlockedLayout.SetActive(value == BoxStatus.Unlock);
        }

        private void Tap()
        {
            if (box == null)
            {
                return;
            }

            switch (status)
            {
                case BoxStatus.Lock:
                    Manager.TapBoxAsync(box).Subscribe(_ => { }, WxLogger.Err);
                    break;
                case BoxStatus.Processing:
                    RootMenuNavigationBehaviour.Instance.SkipPopupBehaviour.Skip(box);
                    break;
                default:
                    Manager.OpenBoxAsync(box).Subscribe(_ => { }, WxLogger.Err);
                    break;
            }
        }

        /// <summary>
        /// The server puts the next box into the first free slot, so only that slot asks for it
        /// once the victory points reach the setting.
        /// </summary>
        private void SpawnIfNeeded(int points)
        {
            if (box == null && points >= MetaSettings.Settings.CommonSettings.PlayerSpawnBoxPoints
                && Data.Boxes.Count(x => x.Position < position) == position)
            {
                Manager.SpawnBoxAsync().Subscribe(_ => { }, WxLogger.Err);
            }
        }
    }
}
