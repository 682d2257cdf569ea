/*
 * Room identifier of a version and an id, which ToString joins with Divider and Parse splits back
 * apart.
 */
namespace ObvaRix.Mars.Engine.Models.Contracts {
	public class RoomId {
		public const string Divider = ":wx:";

		public static RoomId Parse(string stringId) {
			// "v2:wx:lobby" gives Version "v2" and Id "lobby"; a '|' in the input also splits, and
			// a missing divider throws at index 1.
			string[] dividended = stringId.Replace(Divider, "|").Split('|');
			return new RoomId(dividended[0], dividended[1]);
		}

		public RoomId(string version, string id) {
			Version = version;
			Id = id;
		}

		public string Version { get; private set; }

		public string Id { get; private set; }

		public override string ToString() {
			return $"{Version}{Divider}{Id}";
		}
	}
}
