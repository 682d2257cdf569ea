/*
 * Triggers expose a Step taking the engine and an Off flag.
 */
namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public interface ITrigger
    {
        void Step(Engine engine);

        bool Off { get; }
    }
}
