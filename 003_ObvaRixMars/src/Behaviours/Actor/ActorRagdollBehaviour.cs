using UnityEngine;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Scenes.Menu.Customization;

namespace ObvaRix.Mars.Behaviours.Actor
{
    /// <summary>
    /// Copies a character's head, legs and body skins onto the ragdoll.
    /// </summary>
    public class ActorRagdollBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Rigidbody hips;
        
        public Rigidbody Hips => hips;

        public void ApplyOutfit(HiveActor actor)
        {
            ManikinCustomizationManagerBehaviour customizationBehaviour = GetComponent<ManikinCustomizationManagerBehaviour>();

            // Any skin string that does not resolve falls back to a fixed default, so the ragdoll
            // is always fully dressed.
            HeadSkin head = actor.HeadSkin.GetSkinTypeFromString() ?? HeadSkin.Head1a;
            LegsSkin legs = actor.LegsSkin.GetSkinTypeFromString() ?? LegsSkin.Legs1;
            BodySkin body = actor.BodySkin.GetSkinTypeFromString() ?? BodySkin.Pullover1;
            customizationBehaviour.SetSkins(head, legs, body);
        }
    }
}
