/*
 * Gives this object an instance method that closes all info slots through InfoSlotBehaviour's
 * static call.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Scenes.Menu.Slots;

namespace ObvaRix.Mars.Scenes.Menu
{
  public class CloseInfoSlotsBehaviour : MonoBehaviour
  {
    [UsedImplicitly]
    public void CloseAllInfoSlot()
    {
      InfoSlotBehaviour.CloseAllInfoSlot();
    }
  }
}
