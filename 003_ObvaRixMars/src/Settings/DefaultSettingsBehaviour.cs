using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Settings
{
	/// <summary>
	/// The settings a new install starts with, and the reset to them.
	/// </summary>
	public static class DefaultSettingsBehaviour
	{
		private const float DefaultSensitivityJoystick = 1f;

		/// <summary>
		/// Legacy devices start on the fast preset, others on normal.
		/// </summary>
		public static string GetDefaultQuality()
		{
			return RichUnity.IsLegacyDevice() ? Quality.Fast : Quality.Normal;
		}

		/// <summary>
		/// Back to the defaults of graphics, audio and controls.
		/// </summary>
		public static void SetDefaultSettings()
		{
			Quality.Current = GetDefaultQuality();
			var prefs = PrefsStorage.Instance;
			prefs.SoundEnabled = true;
			prefs.EffectsEnabled = true;
			prefs.FixedJoystick = false;
			prefs.SensitivityJoystick = DefaultSensitivityJoystick;
		}
	}
}
