/*
 * Empty abstract base that every action type below derives from.
 */
namespace ObvaRix.Mars.Engine.Core.Actions
{
    public abstract class Action
    {
    }
}
