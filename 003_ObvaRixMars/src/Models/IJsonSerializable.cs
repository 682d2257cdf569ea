namespace ObvaRix.Mars.Models
{
	/// <summary>
	/// Marks a model that goes to and from JSON through Json.
	/// </summary>
	public interface IJsonSerializable
	{
	}
}
