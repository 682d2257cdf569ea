/*
 * Player settings stored as JSON, with JsonIgnore wrappers that turn stored forms into usable
 * ones. Empty slots are stored as "#" and exposed as null. The effects volume is stored as an
 * inverted 0–100 integer and exposed as a 0–1 float. A missing FPS flag counts as true.
 */
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;

using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Models.Settings
{
	public class PlayerPreferencesDef : IJsonSerializable
	{
		/// <summary>
		/// JSON slot arrays use this marker where the client uses null. The SlotsIds setter writes
		/// it and the getter turns it back.
		/// </summary>
		private const string EmptySlot = "#";

		private const int MaxVolume = 100;

		private const int CountSlot = 4;

		public PlayerPreferencesDef()
		{
		}

		[JsonIgnore]
		public IEnumerable<string> SlotsIds
		{
			get
			{
				// A null SlotTokens reads as four nulls (CountSlot). Each "#" becomes null, so
				// ["a","#"] reads as ["a", null].
				return (SlotTokens ?? new string[CountSlot])
					.Select(x => EmptySlot.Equals(x) ? null : x)
					.ToArray();
			}
			// Null entries are stored as "#". A null value stores four "#" entries.
			set { SlotTokens = (value ?? new string[CountSlot]).Select(x => x ?? EmptySlot).ToArray(); }
		}

		[JsonProperty("slot_tokens")]
		public IEnumerable<string> SlotTokens { get; set; }

		[JsonProperty("new_items")]
		public string[] NewItems { get; set; }

		/// <summary>
		/// Volume value from 100 To 0
		/// </summary>
		[JsonProperty("effects_vol")]
		private int EffectsSpecVolue { get; set; }

		[JsonProperty("no_effects")]
		public bool NoEffects { get; set; }

		[JsonIgnore]
		public bool LockFps
		{
			// A missing "fps" key leaves FpsLock null, which reads as true.
			get { return FpsLock ?? true; }
			set { FpsLock = value; }
		}

		[JsonProperty("fps")]
		public bool? FpsLock { get; set; }

		[JsonProperty("no_sound")]
		public bool NoSound { get; set; }

		[JsonIgnore]
		public float EffectsVolume
		{
			// Converts the inverted stored value: stored 0 gives 1.0, stored 100 gives 0.0, and
			// stored 25 gives (25−100)/−100 = 0.75.
			get { return (EffectsSpecVolue - MaxVolume) / -100f; }
			// Reverses the getter: 0.75 gives −75 after ToInt, plus 100, so 25 is stored.
			set { EffectsSpecVolue = (-value * MaxVolume).ToInt() + MaxVolume; }
		}

		[JsonProperty("count_finished_game")]
		public int CountFinishedGame { get; set; }


		/// <summary>
		/// The JSON key has a capital L, "previous_Level". The value is null when the key is
		/// absent.
		/// </summary>
		[JsonProperty("previous_Level")]
		public int? PreviousLevel { get; set; }

		[JsonProperty("count_spawned_boxes")]
		public int CountSpawnedBoxes { get; set; }
	}
}
