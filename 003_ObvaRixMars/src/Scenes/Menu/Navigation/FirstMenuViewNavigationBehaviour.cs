/*
 * Opens itself on Start and only then initialises the level-up initiator, so the initiator runs
 * with the first menu view already open.
 */
namespace ObvaRix.Mars.Scenes.Menu.Navigation
{
    using UnityEngine;
    using UnityEngine.UI;
    using UniRx;
    using ObvaRix.Mars.Navigation.UINavigation;
    using ObvaRix.Mars.Scenes.Menu.LevelUp;

    public class FirstMenuViewNavigationBehaviour : UiNavogationItemsBehaviour
    {
        [SerializeField]
        private InitiatorLevelUpBehaviour levelUpInitiator;

        private void Start()
        {
            this.Open();
            this.levelUpInitiator.Init();
        }
    }
}
