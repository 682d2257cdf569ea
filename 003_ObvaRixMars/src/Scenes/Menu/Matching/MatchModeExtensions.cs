/*
 * Maps a MatchMode to a fixed string name.
 */
namespace ObvaRix.Mars.Scenes.Menu.Matching
{
  public static class MatchModeExtensions
  {
    private const string SoloName = "classic";
    private const string DuoName = "duo";

    public static string GetName(this MatchMode matchMode)
    {
      // Any value other than Solo maps to the duo name.
      return matchMode == MatchMode.Solo ? SoloName : DuoName;
    }
  }
}
