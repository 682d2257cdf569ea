using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Models;

namespace ObvaRix.Mars.Settings
{
	/// <summary>
	/// The meta and realtime servers the client talks to. The choices come from servers.json in
	/// the streaming assets; the first of each is the default, and a choice made on the developer
	/// panel is kept in the player's prefs.
	/// </summary>
	public class Servers
	{
		private const string SettingsFile = "servers.json";
		private const string MetaKey = "servers.meta";
		private const string RealtimeKey = "servers.realtime";

		private static Servers instance;

		private ServersDef settings;

		private Servers()
		{
		}

		public static Servers Instance
		{
			get { return instance ?? (instance = new Servers()); }
		}

		/// <summary>
		/// Base URL of every HTTP request, without a trailing slash.
		/// </summary>
		public string MetaEndpoint { get; private set; }

		public string RealtimeEndpoint { get; private set; }

		/// <summary>
		/// When set, a match's own realtime instance wins over RealtimeEndpoint.
		/// </summary>
		public bool AutomaticRealtime
		{
			get { return settings.AutomaticRealtime; }
		}

		/// <summary>
		/// Reads the settings once; later calls keep the current choice.
		/// </summary>
		public void Initialize()
		{
			if (settings != null)
			{
				return;
			}

			var path = Path.Combine(Application.streamingAssetsPath, SettingsFile);
			settings = Json.FromJson<ServersDef>(File.ReadAllText(path));
			MetaEndpoint = PlayerPrefs.GetString(MetaKey, settings.Meta.First());
			RealtimeEndpoint = PlayerPrefs.GetString(RealtimeKey, settings.Realtime.First());
		}

		public void Render(Dropdown meta, Dropdown realtime)
		{
			Render(meta, settings.Meta, MetaEndpoint);
			Render(realtime, settings.Realtime, RealtimeEndpoint);
		}

		public void Setup(string meta, string realtime = null)
		{
			MetaEndpoint = meta;
			PlayerPrefs.SetString(MetaKey, meta);
			if (realtime != null)
			{
				RealtimeEndpoint = realtime;
				PlayerPrefs.SetString(RealtimeKey, realtime);
			}
			PlayerPrefs.Save();
		}

		public override string ToString()
		{
			return string.Format("meta: {0}, realtime: {1}, automatic realtime: {2}", MetaEndpoint,
				RealtimeEndpoint, AutomaticRealtime);
		}

		private static void Render(Dropdown dropdown, string[] endpoints, string current)
		{
			dropdown.ClearOptions();
			dropdown.AddOptions(endpoints.ToList());
			dropdown.value = System.Math.Max(0, System.Array.IndexOf(endpoints, current));
		}

		private class ServersDef : IJsonSerializable
		{
			[JsonProperty("meta")]
			public string[] Meta { get; private set; }

			[JsonProperty("realtime")]
			public string[] Realtime { get; private set; }

			[JsonProperty("automatic_realtime")]
			public bool AutomaticRealtime { get; private set; }
		}
	}
}
