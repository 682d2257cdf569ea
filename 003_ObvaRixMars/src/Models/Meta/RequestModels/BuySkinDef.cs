/*
 * Adds no fields to BaseAuthResult; its public parameterless constructor lets any code create one.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
	public class BuySkinDef : BaseAuthResult
	{		
		public BuySkinDef() { }
	}
}
