/*
 * Saves player preferences through the inherited Manager when the application pauses and whenever
 * this component is disabled.
 */
using ObvaRix.Mars.Settings.Player.PlayerPreferencesBehaviours;
using UnityEngine;

// ReSharper disable once CheckNamespace
namespace ObvaRix.Mars.Scenes.Menu {
    public class SaveUserPreferencesBehaviour : PlayerPreferencesReflectorBehaviour {

      void OnApplicationPause(bool isPause) {
        if (isPause) {
          this.Manager.SavePlayerPreferences();
        }
      }

      private void OnDisable() {
        this.Manager.SavePlayerPreferences();
      }
    }
}
