/*
 * A hidden developer panel for matchmaking test parameters, server selection and a daily-rewards
 * debug flag. Awake first fills unset stored values with defaults and fills the server dropdowns,
 * then wires the buttons. Repeated presses on the open button reveal the panel with values read
 * from SimpleStorage, and the close button parses the inputs back into SimpleStorage and hides the
 * panel. The click counter is the only state kept between presses.
 */
namespace ObvaRix.Mars.Scenes.Menu.Settings
{
    using System;
    using JetBrains.Annotations;
    using Mars.Settings;
    using Storage;
    using UnityEngine;
    using Util;
    using UI = UnityEngine.UI;
    using UniRx;

    public class DeveloperSettingsBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Presses allowed before the panel opens: the counter must exceed 8, so starting from zero
        /// the tenth press opens it.
        /// </summary>
        private const int DefaultOpenCount = 8;
        private const int DefaultMinPlayers = 4;
        private const int DefaultMaxPlayers = 16;
        private const int DefaultQueueTime = 8000;
        private const int DefaultMatchTime = 4000;
        private const int DefaultDropTime = 64000;

        [SerializeField]
        private GameObject layout;

        [SerializeField]
        private UI.Button openButton;

        [SerializeField]
        private UI.Button closeButton;

        [SerializeField]
        private UI.InputField dummiesInput;

        [SerializeField]
        private UI.InputField minPlayersInput;

        [SerializeField]
        private UI.InputField maxPlayersInput;

        [SerializeField]
        private UI.InputField queueTimeInput;

        [SerializeField]
        private UI.InputField matchTimeInput;

        [SerializeField]
        private UI.InputField dropTimeInput;

        [SerializeField]
        private UI.Dropdown metaServerDropdown;

        [SerializeField]
        private UI.Dropdown realtimeServerDropdown;

        [SerializeField]
        private UI.Toggle testDaylyRevardsToggle;

        private int currentClickCount;

        [UsedImplicitly]
        private void Awake()
        {
            SetDefaults();
            RenderServers();

            openButton.OnClickAsObservable().Subscribe(_ =>
            {
                if (currentClickCount <= DefaultOpenCount)
                {
                    currentClickCount++;
                    return;
                }

                // Resetting the counter means the next reveal again needs ten presses.
                currentClickCount = 0;
                var sims = SimpleStorage.Instance;
                // Inputs are refilled from storage on each reveal, replacing whatever text they
                // held.
                dummiesInput.text = sims.DeveloperDummiesCount.ToString();
                minPlayersInput.text = sims.DeveloperMinPlayers.ToString();
                maxPlayersInput.text = sims.DeveloperMaxPlayers.ToString();
                queueTimeInput.text = sims.DeveloperQueueTime.ToString();
                dropTimeInput.text = sims.DeveloperDropTime.ToString();
                matchTimeInput.text = sims.DeveloperMatchTime.ToString();

                GameObjects.Active(layout);
            });

            closeButton.OnClickAsObservable().Subscribe(_ =>
            {
                var sims = SimpleStorage.Instance;

                var countStr = dummiesInput.text;
                var minPlayersStr = minPlayersInput.text;
                var maxPlayersStr = maxPlayersInput.text;
                var queueTimeStr = queueTimeInput.text;
                var matchTimeStr = matchTimeInput.text;
                var dropTimeStr = dropTimeInput.text;

                // An empty field falls back to that setting's default, and an empty dummies field
                // falls back to 0. This matches SetDefaults, which also leaves the dummies count
                // alone.
                sims.DeveloperDummiesCount = string.IsNullOrEmpty(countStr) ? 0 : int.Parse(countStr);
                sims.DeveloperMinPlayers = string.IsNullOrEmpty(minPlayersStr) ? DefaultMinPlayers : int.Parse(minPlayersStr);
                sims.DeveloperMaxPlayers = string.IsNullOrEmpty(maxPlayersStr) ? DefaultMaxPlayers : int.Parse(maxPlayersStr);
                sims.DeveloperQueueTime = string.IsNullOrEmpty(queueTimeStr) ? DefaultQueueTime : int.Parse(queueTimeStr);
                sims.DeveloperDropTime = string.IsNullOrEmpty(dropTimeStr) ? DefaultDropTime : int.Parse(dropTimeStr);
                sims.DeveloperMatchTime = string.IsNullOrEmpty(matchTimeStr) ? DefaultMatchTime : int.Parse(matchTimeStr);
                GameObjects.NotActive(layout);
            });

            testDaylyRevardsToggle.isOn = PrefsStorage.Instance.DebugDaily;
            // UniRx pushes the toggle's current value on subscribe, so the flag just loaded is
            // written straight back.
            testDaylyRevardsToggle.OnValueChangedAsObservable().Subscribe(UpdateDebugDaily);
        }

        private void UpdateDebugDaily(bool isOn)
        {
            PrefsStorage.Instance.DebugDaily = isOn;
        }

        private void RenderServers()
        {
            var servers = Servers.Instance;
            // Render fills both dropdowns before the listeners are added, so any change Render
            // makes is not passed to Setup.
            servers.Render(metaServerDropdown, realtimeServerDropdown);

            // A meta server change passes only the meta selection to Setup, while a realtime
            // change passes both selections.
            metaServerDropdown.onValueChanged.AddListener(selected => servers.Setup(metaServerDropdown.GetSelected()));
            realtimeServerDropdown.onValueChanged.AddListener(selected => servers.Setup(metaServerDropdown.GetSelected(), realtimeServerDropdown.GetSelected()));
            WxLogger.Info(servers);
        }

        /// <summary>
        /// Treats 0 as unset: each matchmaking value still at 0 is replaced by its default. For
        /// example, a fresh min players of 0 becomes 4, while the dummies count is left as is.
        /// </summary>
        private static void SetDefaults()
        {
            var sims = SimpleStorage.Instance;
            if (sims.DeveloperMinPlayers == 0) sims.DeveloperMinPlayers = DefaultMinPlayers;
            if (sims.DeveloperMaxPlayers == 0) sims.DeveloperMaxPlayers = DefaultMaxPlayers;
            if (sims.DeveloperQueueTime == 0) sims.DeveloperQueueTime = DefaultQueueTime;
            if (sims.DeveloperMatchTime == 0) sims.DeveloperMatchTime = DefaultMatchTime;
            if (sims.DeveloperDropTime == 0) sims.DeveloperDropTime = DefaultDropTime;
        }
    }
}
