/*
 * Decides whether two actor identities are allies: only in a coop hive, when both identities
 * belong to actors, differ from each other and share a team.
 */
using System.Linq;
using ObvaRix.Mars.Engine.Models;

namespace ObvaRix.Mars.Sources.Util
{
  public static class RichEngine
  {
    public static bool Allies(this Hive hive, byte identity1, byte identity2)
    {
      var actor1 = hive.Actors.FirstOrDefault(a => a.Identity == identity1);
      var actor2 = hive.Actors.FirstOrDefault(a => a.Identity == identity2);

      return hive.IsCoop()
        && null != actor1
        && null != actor2
        && (identity1 != identity2)
        && actor1.Team == actor2.Team;
    }
  }
}
