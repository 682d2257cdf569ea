namespace ObvaRix.Mars.Models.Meta
{
	/// <summary>
	/// None marks a box type not parsed yet.
	/// </summary>
	public enum BoxType
	{
		None,
		Bronze,
		Silver,
		Gold,
		Premium1,
		Premium2,
		Premium3,
		Special,
		Fortune1,
		Fortune2,
		Fortune3,
		Soft
	}
}
