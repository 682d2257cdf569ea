using UnityEngine;

namespace ObvaRix.Mars.Settings
{
	/// <summary>
	/// The graphics quality preset, kept in the player's prefs and applied to Unity's quality
	/// levels in the order Fast, Normal, Improved.
	/// </summary>
	public static class Quality
	{
		public const string Fast = "Fast";
		public const string Normal = "Normal";
		public const string Improved = "Improved";

		private const string QualityKey = "quality";

		private static readonly string[] Levels = {Fast, Normal, Improved};

		public static string Current
		{
			get { return PlayerPrefs.GetString(QualityKey, DefaultSettingsBehaviour.GetDefaultQuality()); }
			set
			{
				PlayerPrefs.SetString(QualityKey, value);
				PlayerPrefs.Save();
				// Any unknown value applies as Normal, as the settings screen shows it.
				var level = System.Array.IndexOf(Levels, value);
				QualitySettings.SetQualityLevel(level < 0 ? 1 : level, true);
			}
		}
	}
}
