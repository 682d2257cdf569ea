/*
 * Holds an id and count pair that Newtonsoft.Json fills through its JsonProperty names and the
 * private parameterless constructor.
 */
using System;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace ObvaRix.Mars.Engine.Models.World.Hive
{
	public class CollectionItem : IJsonSerializable
	{
		[JsonProperty("id")]
		public String Id { get; private set; }

		[JsonProperty("count")]
		public Int32 Count { get; private set; }
		
		[UsedImplicitly]
		private CollectionItem()
		{
			
		}
       
	}

}
