using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Models.Settings
{
	/// <summary>
	/// Auth result returned after a player save. The empty constructor exists for the serializer.
	/// </summary>
	public class PlayerSavedDef : BaseAuthResult
	{
		/// ReSharper disable once EmptyConstructor (need for class lib serializer)
		public PlayerSavedDef()
		{
		}
	}
}
