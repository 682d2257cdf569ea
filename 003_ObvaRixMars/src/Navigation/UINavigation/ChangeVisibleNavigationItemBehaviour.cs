/*
 * Shows or hides the item's GameObject to match its active flag, at Start and after each SetActive
 * call.
 */
using UnityEngine;

namespace ObvaRix.Mars.Navigation.UINavigation {
    public class ChangeVisibleNavigationItemBehaviour : UiNavogationItemBehaviour {
        private void Start() {
            gameObject.SetActive(IsActive);
        }

        public override void SetActive(bool isActive) {
            base.SetActive(isActive);
            gameObject.SetActive(isActive);
        }
    }
}
