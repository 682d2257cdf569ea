/*
 * Bundles references to an actor GameObject's components so callers can fetch them once instead of
 * calling GetComponent repeatedly. NewInstance reads every component from the given object at the
 * moment of the call. Later changes to the object's components are not reflected. A component the
 * object lacks leaves its property holding Unity's null result. The setters are private, so only
 * NewInstance fills the properties.
 */
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Scenes.Menu.Customization;
using UnityEngine;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorBehaviours
    {
        /// <summary>
        /// Exposes the Self and Ally flags that other actor components read.
        /// </summary>
        public ActorBehaviour ActorBehaviour { get; private set; }
        public ActorTransformBehaviour ActorTransformBehaviour { get; private set; }
        public ActorWeaponBehaviour ActorWeaponBehaviour { get; private set; }
        public ActorInventoryBehaviour ActorInventoryBehaviour { get; private set; }
        public ActorCrouchBehaviour ActorCrouchBehaviour { get; private set; }
        public ActorMeleeBehaviour ActorMeleeBehaviour { get; private set; }
        public ActorThrowBehaviour ActorThrowBehaviour { get; private set; }
        public ActorTrapBehaviour ActorTrapBehaviour { get; private set; }
        public NoiseInputBehaviour NoiseInputBehaviour { get; private set; }
        public ManikinCustomizationManagerBehaviour ManikinCustomization { get; private set; }
        public AudioSource AudioSource { get; private set; }

        /// <summary>
        /// The argument must be non-null, because GetComponent is called on it directly without a
        /// check.
        /// </summary>
        public static ActorBehaviours NewInstance(GameObject actor)
        {
            ActorBehaviours behaviours = new ActorBehaviours()
            {
                ActorBehaviour = actor.GetComponent<ActorBehaviour>(),
                ActorTransformBehaviour = actor.GetComponent<ActorTransformBehaviour>(),
                ActorWeaponBehaviour = actor.GetComponent<ActorWeaponBehaviour>(),
                ActorInventoryBehaviour = actor.GetComponent<ActorInventoryBehaviour>(),
                ActorCrouchBehaviour = actor.GetComponent<ActorCrouchBehaviour>(),
                ActorMeleeBehaviour = actor.GetComponent<ActorMeleeBehaviour>(),
                ActorThrowBehaviour = actor.GetComponent<ActorThrowBehaviour>(),
                ActorTrapBehaviour = actor.GetComponent<ActorTrapBehaviour>(),
                NoiseInputBehaviour = actor.GetComponent<NoiseInputBehaviour>(),
                ManikinCustomization = actor.GetComponent<ManikinCustomizationManagerBehaviour>(),
                AudioSource = actor.GetComponent<AudioSource>(),
            };

            return behaviours; 
        }
    }
}
