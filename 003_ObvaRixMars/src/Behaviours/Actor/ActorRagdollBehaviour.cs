/*
 * Dresses a ragdoll to match a HiveActor by converting the actor's head, legs and body skin
 * strings into skin enums and passing them to the customization manager on the same object. It
 * also exposes the hips Rigidbody.
 */
using UnityEngine;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Scenes.Menu.Customization;

namespace ObvaRix.Mars.Behaviours.Actor
{
    public class ActorRagdollBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Rigidbody hips;
        
        public Rigidbody Hips => hips;

        public void ApplyOutfit(HiveActor actor)
        {
            ManikinCustomizationManagerBehaviour customizationBehaviour = GetComponent<ManikinCustomizationManagerBehaviour>();

            // A skin string that does not parse to a value falls back to a fixed default, so
            // SetSkins always receives three concrete skins.
            HeadSkin head = HeadSkinExtensions.GetSkinTypeFromString(actor.HeadSkin) ?? HeadSkin.Head1a;
            LegsSkin legs = LegsSkinExtensions.GetSkinTypeFromString(actor.LegsSkin) ?? LegsSkin.Legs1;
            BodySkin body = BodySkinExtensions.GetSkinTypeFromString(actor.BodySkin) ?? BodySkin.Pullover1;
            customizationBehaviour.SetSkins(head, legs, body);
        }
    }
}
