using ObvaRix.Mars.Engine.Core.Actions;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    /// <summary>
    /// Applies one action type to the engine's world. The engine keeps one instance of each, so a
    /// reducer may hold state across actions (timers, kill locks).
    /// </summary>
    public abstract class Reducer<T> where T : Action
    {
        public abstract void Reduce(Engine current, T action);
    }
}
