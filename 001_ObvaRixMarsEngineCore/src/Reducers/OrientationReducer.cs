using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    /// <summary>
    /// Moves a living actor to the orientation its client reports. Before the start the landing
    /// point set by PositionReducer stands, so reports are ignored until then.
    /// </summary>
    public class OrientationReducer : Reducer<OrientationAction>
    {
        public override void Reduce(Engine current, OrientationAction action)
        {
            var actor = current.World.FindActor(action.Identity);
            if (actor == null || actor.Dead() || current.World.StartsAfter(current.CurrentMillis()) > 0)
            {
                return;
            }

            actor.Orientation = action.Orientation;
        }
    }
}
