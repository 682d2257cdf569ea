/*
 * Adds no fields to BaseAuthResult; its private constructor keeps outside code from creating it.
 */
using Newtonsoft.Json;

namespace ObvaRix.Mars.Models.Meta.RequestModels
{
	public class BoxSkipTimeByHardDef : BaseAuthResult
	{
		private BoxSkipTimeByHardDef(){}
	}
}
