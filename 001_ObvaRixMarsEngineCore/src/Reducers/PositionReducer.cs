using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Core.Triggers;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    /// <summary>
    /// Places an actor on its chosen landing point before the start and reports it ready; after
    /// the start a landing point is ignored.
    /// </summary>
    public class PositionReducer : Reducer<PositionAction>
    {
        public override void Reduce(Engine current, PositionAction action)
        {
            var actor = current.World.FindActor(action.Identity);
            if (actor == null || current.World.StartsAfter(current.CurrentMillis()) <= 0)
            {
                return;
            }

            actor.Orientation = new Orientation(action.Position, actor.Orientation?.Rotation ?? Rotation.Zero);

            current.GetTrigger<PositionTrigger>().Next(action.Identity);
        }
    }
}
