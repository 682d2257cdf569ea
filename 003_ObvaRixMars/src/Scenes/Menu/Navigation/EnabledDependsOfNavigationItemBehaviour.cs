/*
 * Shows or hides its own GameObject whenever the linked navigation item opens or closes. With
 * activeWhenOpen true the object is visible while the item is open; false inverts that. Nothing
 * changes until the first event, and the subscriptions end when this object is destroyed.
 */
namespace ObvaRix.Mars.Scenes.Menu.Navigation
{
    using System;
    using UniRx;
    using UnityEngine;
    using UnityEngine.UI;
    using ObvaRix.Mars.Navigation.UINavigation;

    public class EnabledDependsOfNavigationItemBehaviour : MonoBehaviour
    {
        [SerializeField]
        private UiNavogationItemBehaviour navifationItem;

        [SerializeField]
        private bool activeWhenOpen;

        private void Awake()
        {
            Observable.FromEvent<UiNavogationItemBehaviour>(x => this.navifationItem.Opened += x, x => this.navifationItem.Opened -= x)
                .Subscribe(x => this.gameObject.SetActive(this.activeWhenOpen)).AddTo(this);

            Observable.FromEvent<UiNavogationItemBehaviour>(x => this.navifationItem.Closed += x, x => this.navifationItem.Closed -= x)
                .Subscribe(x => this.gameObject.SetActive(!this.activeWhenOpen)).AddTo(this);
        }
    }
}
