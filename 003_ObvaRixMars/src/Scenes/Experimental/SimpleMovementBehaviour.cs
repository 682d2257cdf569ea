/*
 * Drives one local actor from two on-screen joysticks in a test scene. On Start it finds the local
 * actor in the stored hive by identity, inflates it with the stored settings, points the camera
 * behaviour on this object at the actor and initializes the actor's behaviour. After that, the
 * translate joystick moves the actor and sets sprint, and the rotate joystick turns it.
 */
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Behaviours;
using ObvaRix.Mars.Behaviours.Actor;
using ObvaRix.Mars.Behaviours.Views;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.World;
using ObvaRix.Mars.Storage;


namespace ObvaRix.Mars.Scenes.Experimental
{
    public class SimpleMovementBehaviour : MonoBehaviour
    {
        [SerializeField]
        private GameObject actorObject;
        [SerializeField] 
        private JoystickViewBehaviour tranlateJoystick;
        [SerializeField] 
        private JoystickViewBehaviour rotateJoystick;

        private SimpleCameraBehaviour simpleCameraBehaviour;

        [UsedImplicitly]
        private void Start()
        {
            Initialize();
        }

        private void Initialize()
        {
            var storage = SimpleStorage.Instance;
            var db = SimpleStorage.Instance.Db; 
            // First throws if no actor has the local identity, so the hive must already hold it.
            var hiveActor = db.Hive.Actors.First(actor => actor.Identity == storage.LocalIdentity);
            var localActor = ActorDefines.Inflate(hiveActor, db.SettingsDef);
            // The camera behaviour must sit on this GameObject, and the transform and actor
            // behaviours on actorObject, because the GetComponent results are used without null
            // checks.
            simpleCameraBehaviour = GetComponent<SimpleCameraBehaviour>();
            simpleCameraBehaviour.Initialize(actorObject);
            var transfromBehaviour = actorObject.GetComponent<ActorTransformBehaviour>();
            var behaviour = actorObject.GetComponent<ActorBehaviour>();
            behaviour.Initialize(localActor, db, false, true, false);
            tranlateJoystick.InputListener.Subscribe(input =>
            {
                // SprintEnabled is set from the input's Force before Move is called for the same
                // input.
                transfromBehaviour.SprintEnabled = input.Force;
                transfromBehaviour.Move(input.Horizontal, input.Vertical);
            });
            rotateJoystick.InputListener.Subscribe(input =>
            {
                transfromBehaviour.Rotate(input.Horizontal, input.Vertical);
            });
        }
    }
}
