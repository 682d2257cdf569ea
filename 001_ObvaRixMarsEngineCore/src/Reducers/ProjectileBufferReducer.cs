using ObvaRix.Mars.Engine.Core.Actions;

namespace ObvaRix.Mars.Engine.Core.Reducers
{
    /// <summary>
    /// Splits one trigger pull into its projectiles (all pellets of a shotgun shot): only the first
    /// one costs a round of the clip.
    /// </summary>
    public class ProjectileBufferReducer : Reducer<ProjectileBufferAction>
    {
        public override void Reduce(Engine current, ProjectileBufferAction action)
        {
            if (action.Buffer.IsEmpty())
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
