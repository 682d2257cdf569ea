using UnityEngine;

namespace ObvaRix.Mars.Scenes.Hive.Ui
{
    /// <summary>
    /// The HUD icons of the local actor's status effects: sprint, crouch and invisibility.
    /// </summary>
    public class StatusEffectsUiBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject sprintIcon;

        [SerializeField]
        private GameObject crouchIcon;

        [SerializeField]
        private GameObject invisibleIcon;

        public GameObject SprintIcon => sprintIcon;

        public GameObject CrouchIcon => crouchIcon;

        public GameObject InvisibleIcon => invisibleIcon;

        public void SetActiveIcon(GameObject icon, bool active)
        {
            if (icon != null)
            {
                icon.SetActive(active);
            }
        }
    }
}
