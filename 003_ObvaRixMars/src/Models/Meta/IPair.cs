namespace ObvaRix.Mars.Models.Meta
{
	/// <summary>
	/// A card type with its count.
	/// </summary>
	public class IPair<TType, TCount>
	{
		public IPair(TType type, TCount count)
		{
			Type = type;
			Count = count;
		}

		public TType Type { get; private set; }

		public TCount Count { get; private set; }
	}
}
