using System.Collections.Generic;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings.Player
{
    /// <summary>
    /// The player's preferences that the server keeps, with change notifications.
    /// </summary>
    public class PlayerPreferences : BaseNotifyPropertyChanged
    {
        private PlayerPreferencesDef def = new PlayerPreferencesDef();

        /// <summary>
        /// The card ids in the slots, in slot order; null for an empty slot.
        /// </summary>
        public IEnumerable<string> SlotsIds
        {
            get { return def.SlotsIds; }
            set
            {
                def.SlotsIds = value;
                OnPropertyChanged();
            }
        }

        public int? PreviousLevel
        {
            get { return def.PreviousLevel; }
            set
            {
                def.PreviousLevel = value;
                OnPropertyChanged();
            }
        }

        public int CountFinishedGame
        {
            get { return def.CountFinishedGame; }
            set
            {
                def.CountFinishedGame = value;
                OnPropertyChanged();
            }
        }

        public int CountSpawnedBoxes
        {
            get { return def.CountSpawnedBoxes; }
        }

        public string[] NewItems
        {
            get { return def.NewItems; }
        }

        /// <summary>
        /// Takes saved preferences in place of the current ones and tells the watchers.
        /// </summary>
        public void Restore(PlayerPreferencesDef saved)
        {
            def = saved;
            OnPropertyChanged(nameof(SlotsIds));
            OnPropertyChanged(nameof(PreviousLevel));
            OnPropertyChanged(nameof(CountFinishedGame));
        }

        /// <summary>
        /// The preferences as they are sent, with the cards still new to the player.
        /// </summary>
        public PlayerPreferencesDef ToDef(string[] newItems)
        {
            def.NewItems = newItems;
            return def;
        }
    }
}
