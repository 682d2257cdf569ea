/*
 * Purchase request in which only the receipt is serialized. The Unity Purchasing Product is kept
 * beside it for client-side use.
 */
using Newtonsoft.Json;

using UnityEngine;

using UnityEngine.Purchasing;

namespace ObvaRix.Mars.Models.Shop
{
	public class BuyInAppItemDef : IJsonSerializable
	{
		public BuyInAppItemDef(string receipt, Product product)
		{
			this.Receipt = receipt;
			this.Product = product;
		}

		[JsonProperty("receipt")]
		public string Receipt { get; private set; }

		/// <summary>
		/// JsonIgnore keeps the Product object out of the request body.
		/// </summary>
		[JsonIgnore]
		public Product Product { get; private set; }
	}
}
