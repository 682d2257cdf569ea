using ObvaRix.Mars.Engine.Core.Actions;
using ObvaRix.Mars.Engine.Models.World;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    /// <summary>
    /// Splits one trigger pull into its projectiles (all pellets of a shotgun shot): only the first
    /// one costs a round of the clip, and with no round left none fires.
    /// </summary>
    public class ProjectileBufferReducer : Reducer<ProjectileBufferAction>
    {
        public override void Reduce(Engine current, ProjectileBufferAction action)
        {
            var weapon = current.World.FindActor(action.Identity)?.ActiveWeapon;
            if (action.Buffer.IsEmpty() || weapon == null || weapon.CurrentClipSize <= 0)
            {
                return;
            }

            var projectiles = action.Buffer.Projectiles;
            for (var i = 0; i < projectiles.Length; i++)
            {
                current.Dispatch(new ProjectileAction(action.Identity, projectiles[i].ActorIdentity, projectiles[i], i == 0));
            }
        }
    }
}
