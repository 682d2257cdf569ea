/*
 * Parameterless exception that carries no data; only its type identifies it.
 */
using System;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
  public class CanceledSearchingMatchException : Exception
  {
    public CanceledSearchingMatchException() { }
  }
}
