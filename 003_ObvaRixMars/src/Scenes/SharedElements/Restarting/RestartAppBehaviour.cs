/*
 * When the app returns from a pause longer than maxIdleSeconds, reloads the root scene and starts
 * a new storage session.
 */
using System;
using ObvaRix.Mars.Navigation;
using ObvaRix.Mars.Storage;
using UnityEngine;

namespace ObvaRix.Mars.Scenes.SharedElements.Restarting
{
    public class RestartAppBehaviour : MonoBehaviour
    {
        [SerializeField]
        private int maxIdleSeconds = 120;
        
        private DateTime? lastActiveTime;

        private void OnApplicationPause(bool isPause)
        {
            if (!isPause)
            {
                RestartAppIfNeeded();
            }
            // The time is stamped on every pause and resume. Before the first event lastActiveTime
            // is null, so no restart can happen. Example: after a 150 second pause with the
            // default 120, resuming triggers the restart.
            lastActiveTime = DateTime.Now;
        }
        
        private void RestartAppIfNeeded()
        {
            if (lastActiveTime.HasValue && (DateTime.Now - lastActiveTime.Value).TotalSeconds > maxIdleSeconds)
            {
                NavigationManager.Instance.LoadScene(WxScene.Root, null, true, true);
                PrefsStorage.Instance.NextSession();
            }
        }
    }
}
