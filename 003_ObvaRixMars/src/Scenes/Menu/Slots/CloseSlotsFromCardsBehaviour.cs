/*
 * When this object is disabled, closes card info panels: through the assigned reflector's cards if
 * one is set, otherwise through InfoSlotBehaviour's static close.
 */
using UnityEngine;
using ObvaRix.Mars.Scenes.Menu.Slots;

namespace ObvaRix.Mars.Scenes.Menu.Slots
{
    public class CloseSlotsFromCardsBehaviour : MonoBehaviour
    {
        [SerializeField] private CardsReflectorBehaviour cardsReflectorBehaviour;

        private void OnDisable()
        {
            if (cardsReflectorBehaviour != null)
            {
                cardsReflectorBehaviour.CloseAllInfo();
            }
            else
            {
                InfoSlotBehaviour.CloseAllInfoSlot();
            }
        }
    }
}
