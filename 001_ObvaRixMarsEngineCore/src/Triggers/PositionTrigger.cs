/*
 * A DirectTrigger whose payload is a single byte.
 */
namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class PositionTrigger : DirectTrigger<byte>
    {
    }
}
