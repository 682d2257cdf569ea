/*
 * Turns the local actor's body toward its weapon's first target every frame while the component is
 * enabled. It uses the actor, transform and weapon components from the same GameObject, which are
 * cached once in Start.
 */
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorAssistBehaviour : MonoBehaviour
    {
        private ActorBehaviour actorBehaviour;
        private ActorTransformBehaviour transformBehaviour;
        private ActorWeaponBehaviour weaponBehaviour;
        private bool isEnabled;

        [UsedImplicitly]
        void Start()
        {
            transformBehaviour = GetComponent<ActorTransformBehaviour>();
            actorBehaviour = GetComponent<ActorBehaviour>();
            weaponBehaviour = GetComponent<ActorWeaponBehaviour>();
        }

        [UsedImplicitly]
        void Update()
        {
            // Only the local actor is steered, and nothing happens until isEnabled is true.
            if (!isEnabled || !actorBehaviour.Self)
            {
                return;
            }

            if (null != weaponBehaviour) 
            {
                ActorWeaponBehaviour.LookResult firstTarget = weaponBehaviour.FirstTarget;
                // A LookResult equal to its type's default means there is no target. The body
                // transform must also exist before LookAt is called.
                if (!firstTarget.Equals(default(ActorWeaponBehaviour.LookResult)) && null != transformBehaviour &&
                    null != transformBehaviour.BodyTransform) transformBehaviour.BodyTransform.LookAt(firstTarget.Actor.transform);
            }
        }
    }
}
