/*
 * Holds a player's profile as deserialized from JSON by Newtonsoft.Json: identity, currencies,
 * progress counters, cards, boxes, equipment, shop items and skins. Raw strings from the payload
 * stay in private properties, and JsonIgnore'd computed properties turn them into skin and box
 * values. When a skin string is absent, or its conversion returns null, a fixed default skin is
 * used instead. Blueprints drops cards whose settings item cannot be resolved. Equality and
 * hashing depend on PlayerId alone, so two snapshots of the same player compare equal even when
 * every other field differs.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Models.Meta.RequestModels;
using ObvaRix.Mars.Models.Settings;
using ObvaRix.Mars.Models.Shop;

namespace ObvaRix.Mars.Models.Meta
{
	/// <summary>
	/// Setters are private, so only the JSON deserializer or this class fills the values; other
	/// code reads them.
	/// </summary>
	public class PlayerMetaDataDef : IJsonSerializable
	{
		[JsonProperty("id")]
		public string PlayerId { get; private set; }

		[JsonProperty("fbId")]
		public string FacebookId { get; private set; }

		[JsonProperty("bodySkin")]
		private string BodySkinDef { get; set; }

		[JsonProperty("headSkin")]
		private string HeadSkinDef { get; set; }

		[JsonProperty("legsSkin")]
		private string LegsSkinDef { get; set; }

		[JsonProperty("spraySkin")]
		private string SpraySkinDef { get; set; }
		
		[JsonProperty("code")]
		public string Code { get; private set; }

		[JsonProperty("nickname")]
		public string UserName { get; private set; }

		[JsonProperty("lastBoxTappedAt")]
		private long LastBoxTappedAt { get; set; }

		[JsonProperty("createdAt")]
		private DateTime CreatedAt { get; set; }

		[JsonProperty("updatedAt")]
		private long UpdatedAt { get; set; }

		[JsonProperty("xp")]
		public int Experience { get; private set; }

		[JsonProperty("nicknameChangeCount")]
		public int NicknameChangeCount { get; private set; }

		[JsonProperty("points")]
		public int VictoryPoints { get; private set; }

		[JsonProperty("soft")]
		public long Soft { get; private set; }

		[JsonProperty("hard")]
		public long Hard { get; private set; }

		[JsonProperty("power")]
		public int Power { get; private set; }

		[JsonProperty("isOnline")]
		public bool IsOnline { get; private set; }

		[JsonProperty("ratingPoints")]
		public int RatingPoints { get; private set; }

		[JsonProperty("cards")]
		private BlueprintDef[] Cards { get; set; }
		
		[JsonIgnore]
		public BlueprintDef[] Blueprints
		{
			get
			{
				// A payload without "cards" leaves Cards null, and callers then get an empty array
				// instead of null.
				if (Cards != null)
				{
					// Each read filters again and allocates a new array. Reading Item on a card
					// whose id is not in the settings logs an error, so unresolved cards log on
					// every access.
					var cardsNoNull = Cards.Where(x => null != x.Item);
					return cardsNoNull.ToArray();
				}
				
				return new BlueprintDef[0];
			}
		}

		[JsonProperty("boxes")]
		public BoxDef[] Boxes { get; private set; }

		[JsonProperty("equipments")]
		public PlayerEquipmentDef[] Equipments { get; private set; }

		[JsonProperty("settings")]
		public PlayerPreferencesDef Settings { get; private set; }

		[JsonProperty("gameCount")]
		public int GameCount { get; private set; }

		[JsonProperty("receivedPoints")]
		public int ReceivedPoints { get; private set; }
		
		[JsonProperty("powerLevel")]
		public int PowerLevel { get; private set; }

		[JsonProperty("nextBoxType")]
		private string NextBox { get; set; }
		
		[JsonProperty("level")]
		public int Level { get; private set; }
		
		[JsonProperty("health")]
		public int Health { get; private set; }
      
		[JsonProperty("shopRenewAt")]
		public int ShopRenewAt { get; private set; }
      
		[JsonProperty("shopItems")]
		public ShopProductDef[] ShopItems { get; private set; }

        [JsonProperty("boxLoopNo")]
        private int BoxLoopNo { get; set; }

        [JsonProperty("activedAt")]
        private long ActivedAt { get; set; }

        [JsonProperty("skins")]
        public SkinDef[] Skins { get; private set; }

		/// <summary>
		/// Converted on every read; nothing is cached.
		/// </summary>
		[JsonIgnore] 
		public BoxType NextBoxType => BoxTypeExtensions.GetBoxTypeFromString(NextBox);

		/// <summary>
		/// A null string skips the lookup, and a null lookup result falls back to EvolveTechGreen.
		/// Head, Legs and Spray follow the same pattern with Standart as their default.
		/// </summary>
		[JsonIgnore]
		public BodySkin Body => (BodySkinDef != null ? BodySkinExtensions.GetSkinTypeFromString(BodySkinDef) : null) ?? BodySkin.EvolveTechGreen;

		[JsonIgnore]
		public HeadSkin Head => (HeadSkinDef != null ? HeadSkinExtensions.GetSkinTypeFromString(HeadSkinDef) : null) ?? HeadSkin.Standart;

		[JsonIgnore]
		public LegsSkin Legs => (LegsSkinDef != null ? LegsSkinExtensions.GetSkinTypeFromString(LegsSkinDef) : null) ?? LegsSkin.Standart;

		[JsonIgnore]
		public SpraySkin Spray => (SpraySkinDef != null ? SpraySkinExtensions.GetSkinTypeFromString(SpraySkinDef) : null) ?? SpraySkin.Standart;

		public override bool Equals(object obj)
		{
			// The same reference is equal at once; otherwise obj must be a PlayerMetaDataDef with
			// an equal PlayerId. Two instances whose ids are both null also compare equal.
			bool bReturn = ReferenceEquals(this, obj);

			if (!bReturn && obj is PlayerMetaDataDef)
			{
				PlayerMetaDataDef compared = (PlayerMetaDataDef) obj;

				bReturn = compared.PlayerId == PlayerId;
			}

			return bReturn;
		}

		protected bool Equals(PlayerMetaDataDef other)
		{
			// Gives the same result as the override for a non-null other, using ordinal string
			// comparison of the ids.
			return string.Equals(PlayerId, other.PlayerId);
		}

		public override int GetHashCode()
		{

			// Consistent with Equals: equal ids give equal hashes, and a null id hashes to 0.
			return PlayerId != null ? PlayerId.GetHashCode() : 0;
		}
	}
}
