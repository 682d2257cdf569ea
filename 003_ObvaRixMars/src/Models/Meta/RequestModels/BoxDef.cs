/*
 * A reward box from the server with its id, slot position, type string and optional remaining
 * unlock time. Type converts the string lazily, and Status derives the lock state from the timer.
 */
using System;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
	public class BoxDef : IJsonSerializable
	{
		private BoxDef()
		{
		}

		[JsonProperty("id")]
		public string Id { get; private set; }

		[JsonProperty("position")]
		public int Position { get; private set; }

		[JsonProperty("type")]
		private string BoxType { get; set; }

		[JsonProperty("timeLeft")]
		public long? UnlockTimeLeft { get; private set; }

		[JsonIgnore] private BoxType boxType;

		[JsonIgnore]
		public global::ObvaRix.Mars.Models.Meta.BoxType Type
		{
			// None marks "not yet converted", so a string that converts to None is parsed again on
			// every read.
			get { return boxType != global::ObvaRix.Mars.Models.Meta.BoxType.None ? boxType : boxType =	BoxTypeExtensions.GetBoxTypeFromString(this.BoxType); }
		}

		[JsonIgnore]
		public BoxStatus Status
		{
			get
			{
				// A null timer gives Lock; a positive one gives Processing (for example 30); zero
				// or negative gives Unlock.
				var status = BoxStatus.Lock;

				if (UnlockTimeLeft != null)
				{
					status = BoxStatus.Processing;

					if (UnlockTimeLeft != null && UnlockTimeLeft <= 0) status = BoxStatus.Unlock;
				}

				return status;
			}
		}
	}
}
