namespace ObvaRix.Mars.Models.Util
{
	/// <summary>
	/// A mail for the mail service's send request; it is sent as its JSON.
	/// </summary>
	public class Mail : IJsonSerializable
	{
	}
}
