using Newtonsoft.Json;

using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Settings
{
	/// <summary>
	/// Auth result returned after a nickname change. The empty constructor exists for the
	/// serializer.
	/// </summary>
	public class PlayerNickNameUpdatedDef : BaseAuthResult
	{
		/// ReSharper disable once EmptyConstructor (need for class lib serializer)
		public PlayerNickNameUpdatedDef()
		{
		}
	}
}
