/*
 * Ties a navigation item's visibility to IsOpen instead of IsActive: each base call runs first,
 * then the GameObject is switched to match the open state.
 */
using UnityEngine;

namespace ObvaRix.Mars.Navigation.UINavigation {
    public class AlwaysVisibleNavigationItemBehaviour : UiNavogationItemBehaviour {
        private void Start() {
            gameObject.SetActive(IsOpen);
        }

        public override void SetActive(bool isActive) {
            base.SetActive(isActive);
            gameObject.SetActive(IsOpen);
        }

        public override void Open() {
            base.Open();
            gameObject.SetActive(true);
        }

        public override void Close() {
            base.Close();
            gameObject.SetActive(false);
        }
    }
}
