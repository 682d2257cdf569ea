/*
 * Restyles a set of leaderboard filter toggles from their on/off state. Whenever any toggle turns
 * on, all toggles are restyled and a click sound plays. Start applies the styling once for the
 * initial states.
 */
using UniRx;
using UnityEngine;

namespace ObvaRix.Mars.Scenes.Menu.Leaderboard
{
    public class FilterToggleDesignBehaviour : MonoBehaviour
    {
        [SerializeField] private Color selectedTextColor;
        [SerializeField] private Color unselectedTextColor;
        [SerializeField] private Color slectedBgrColor;
        [SerializeField] private Color unselectedBgrColor;
        
        [SerializeField] private LeaderBoardFilterToggleBehaviour[] toggles;

        #region Unity events

        private void Awake()
        {
            foreach (var toggle in toggles)
            {
                if (null != toggle && null != toggle.FiterTogle)
                {
                    // Only a toggle turning on triggers this. A toggle turning off alone neither
                    // restyles nor plays a sound.
                    toggle.FiterTogle.OnValueChangedAsObservable().Where(x => x).Subscribe(_ =>
                    {
                        UpdateDesignToggles();
                        ObvaRix.Mars.Scenes.SharedElements.Sounds.SoundsManagerBehaviour.PlaySoundNotDuplicate(Mars.Navigation.WxScene.Menu, SharedElements.Sounds.Sound.ButtonClick);
                    });
                }
            }
        }

        private void Start()
        {
            // Matches the look to the toggles' starting isOn values, since no change event has
            // fired yet.
            UpdateDesignToggles();
        }

        #endregion
        
        private void UpdateDesignToggles()
        {
            foreach (var toggle in toggles)
            {
                if (null != toggle && null != toggle.FiterTogle)
                {
                    UpdateDesign(toggle);
                }
            }
        }

        private void UpdateDesign(LeaderBoardFilterToggleBehaviour toggle)
        {
            // A selected toggle loses its shadow, shows its triangle and uses the selected colors.
            // An unselected one shows the opposite.
            var selected = toggle.FiterTogle.isOn;
            toggle.Shadow.enabled = !selected;
            toggle.TitleText.color = selected ? selectedTextColor : unselectedTextColor;
            toggle.BgrImage.color = selected ? slectedBgrColor : unselectedBgrColor;
            toggle.TriangeImage.enabled = selected;
        }
    }
}
