/*
 * Central actor component that caches its sibling components in Awake and then configures them all
 * from one Initialize call. That call uses the actor's identity to find its definition in the Db
 * and to build the noise input and output ids. It also records whether the actor is the local one
 * or an ally. Outfit skins are applied with fallbacks, and the object is moved to a random point
 * or snapped back when occlusion changes.
 */
using ObvaRix.Mars.Behaviours.Noise;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Packets;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Engine.Models.World.Hive;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Scenes.Menu.Customization;
using ObvaRix.Mars.Util;
using JetBrains.Annotations;
using UnityEngine;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorBehaviour : MonoBehaviour
    {
        [SerializeField] private Transform rightHandTransfrom;
        private ActorTransformBehaviour transformBehaviour;
        private ActorInventoryBehaviour inventoryBehaviour;
        private ActorWeaponBehaviour weaponBehaviour;
        private NoiseInputBehaviour noiseInputBehaviour;
        private NoiseOutputBehaviour noiseOutputBehaviour;
        private ManikinCustomizationManagerBehaviour manikinBehaviour;

        public Transform RightHandTransfrom => rightHandTransfrom;
        public bool Self { get; private set; }
        public bool Ally { get; private set; }
        public bool Occluded { get; private set; }

        [UsedImplicitly]
        void Awake()
        {
            transformBehaviour = GetComponent<ActorTransformBehaviour>();
            inventoryBehaviour = GetComponent<ActorInventoryBehaviour>();
            weaponBehaviour = GetComponent<ActorWeaponBehaviour>();
            noiseInputBehaviour = GetComponent<NoiseInputBehaviour>();
            noiseOutputBehaviour = GetComponent<NoiseOutputBehaviour>();
            manikinBehaviour = GetComponent<ManikinCustomizationManagerBehaviour>();
        }

        /// <summary>
        /// Must run after Awake, because it uses the cached components. For identity 7 the noise
        /// ids become "actor-default-input-7" and "actor-default-output-7". The overlap flag is
        /// passed to the inventory, which reads it when it starts.
        /// </summary>
        public void Initialize(ObvaRix.Mars.Engine.Models.World.Actor actor, Db db, bool overlapEnabled, bool isSelf, bool isAlly = false)
        {
            var actorDef = db.FindActorDef(actor.Identity);

            transformBehaviour.Initialize(actorDef);
            inventoryBehaviour.Initialize(db, overlapEnabled);
            weaponBehaviour.Initialize(db);
            noiseInputBehaviour.SetId($"actor-default-input-{actor.Identity}");
            noiseOutputBehaviour.SetId($"actor-default-output-{actor.Identity}");

            Self = isSelf;
            Ally = isAlly;
        }
        
        public void ApplyOutfit(HiveActor actor)
        {
            // Any skin string that the parser maps to null falls back to a fixed default skin.
            var head = HeadSkinExtensions.GetSkinTypeFromString(actor.HeadSkin) ?? HeadSkin.Head1a;
            var legs = LegsSkinExtensions.GetSkinTypeFromString(actor.LegsSkin) ?? LegsSkin.Legs1;
            var body = BodySkinExtensions.GetSkinTypeFromString(actor.BodySkin) ?? BodySkin.Pullover1;
            manikinBehaviour.SetSkins(head, legs, body);
        }

        public void SetOccluded(bool isOccluded, Orientation t = null)
        {
            Occluded = isOccluded;

            if (isOccluded)
            {
                // One random value is used for all three axes, so a value of 1000 places the actor
                // at (1000, 1000, 1000).
                var randomValue = RichRandom.NextRange(750, 1500);
                gameObject.transform.position = new Vector3(randomValue, randomValue, randomValue);
            }
            else if (t != null)
            {
                // Un-occluding without an orientation only clears the flag and leaves the position
                // unchanged.
                transformBehaviour.Snap(t);
            }
        }
    }
}
