namespace ObvaRix.Mars.Scenes.Menu.Matching
{
  /// <summary>
  /// How a match is played: alone, in a random pair or a party's pair, or team modes.
  /// </summary>
  public enum MatchMode
  {
    Solo,
    Duo,
    Coop,
    PvP,
    FreeForAll
  }
}
