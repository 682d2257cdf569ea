/*
 * Carries an actor identity and an Orientation; the constructor parameter t is stored as
 * Orientation.
 */
using ObvaRix.Mars.Engine.Models.Packets;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class OrientationAction : IdentityAction
    {
        public OrientationAction(byte identity, Orientation t) : base(identity)
        {
            Orientation = t;
        }

        public Orientation Orientation { get; private set; }
    }
}
