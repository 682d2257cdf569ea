using System;
using System.Linq;

namespace ObvaRix.Mars.Settings
{
	public static class Defines
	{
		/// <summary>
		/// The generated version without its platform suffix, e.g. "0.10.4-104".
		/// </summary>
		public static string SimpleVersion()
		{
			return new string(Versions.Generated.TakeWhile(x => !Char.IsWhiteSpace(x)).ToArray());
		}
	}
}
