/*
 * Settings for one box type from JSON: time to open and ad skip time, plus the chest type string
 * converted lazily to BoxType.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels.Settings
{
	public class BoxSettingsDef : IJsonSerializable
	{
		[JsonProperty("chest_type")]
		private string ChestType { get; set; }

		[JsonProperty("time_to_open")]
		public int TimeToOpen { get; private set; }

		[JsonProperty("ad_watch_time_skip")]
		public int AdWatchTimeSkip { get; private set; }

		[JsonIgnore] private BoxType сhestType;

		[JsonIgnore]
		public BoxType Type
		{
			// None marks "not yet converted", so a type string that converts to None is parsed
			// again on every read.
			get { return сhestType != BoxType.None ? сhestType : сhestType = BoxTypeExtensions.GetBoxTypeFromString(this.ChestType); }
		}
	}
}
