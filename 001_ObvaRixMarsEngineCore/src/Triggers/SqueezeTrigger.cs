/*
 * A DirectTrigger that uses Squeeze packets as its payload.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Triggers
{
    public class SqueezeTrigger : DirectTrigger<Squeeze>
    {
    }
}
