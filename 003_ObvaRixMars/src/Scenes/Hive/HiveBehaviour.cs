/*
 * Sets up the hive scene and shows its connection progress. Awake may scale the screen resolution
 * and creates the items storage. Start then shows the overlay with a tutorial and loading text,
 * reads the local medkit count and connects. Connect updates the overlay text at each stage and
 * subscribes to the wire and render listeners, initializing the UI once an actor is rendered.
 */
using System.Linq;
using JetBrains.Annotations;
using UniRx;
using UnityEngine;
using ObvaRix.Mars.Assets.Sources.Scenes.Hive;
using ObvaRix.Mars.Behaviours.Items;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Sources.Util;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Hive
{
    public class HiveBehaviour : MonoBehaviour
    {
        private const float ResolutionScaleFactor = 0.33f;
        private const string Tag = "Unload";

        [SerializeField] 
        private ItemsStorageBehaviour itemsStorageBehaviour;

        public static void TryUnload()
        {
            // Destroys every GameObject tagged "Unload", skipping entries that are already null.
            var toUnload = GameObject.FindGameObjectsWithTag(Tag);
            if(!toUnload.IsNullOrEmpty())
            {
                foreach (var item in toUnload)
                {
                    if (null != item)
                    {
                        Destroy(item);
                    }
                }
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            // The scale factor of 0.33 is passed to Scale only when RichScreen reports that
            // scaling is on.
            if (RichScreen.IsScaleResolution)
            {
                RichScreen.Instance.Scale(ResolutionScaleFactor);              
            }
            Instantiate(itemsStorageBehaviour);
            // Instance is read right after Instantiate, so the new copy must have registered
            // itself by then; its settings come from the stored database.
            var behaviour = ItemsStorageBehaviour.Instance;
            behaviour.Initialize(SimpleStorage.Instance.Db.SettingsDef);
        }

        [UsedImplicitly]
        private void Start()
        {
            var uiBehaviour = GetComponent<HiveUiBehaviour>();
            var loadingString = "Loading".GetString() + "... ";
            GameObjects.Active(uiBehaviour.OverlayLayout);
            uiBehaviour.OverlayLayout.RenderTutorial();
            uiBehaviour.OverlayLayout.RenderText(loadingString);
            InitializeMedkit();
            Connect();
        }

        private static void InitializeMedkit()
        {
            var storage = SimpleStorage.Instance;
            var db = storage.Db;
            // FirstOrDefault leaves CurrentMedkitCount untouched when the local actor is missing.
            var localActor = db.Hive.Actors.FirstOrDefault(actor => actor.Identity == storage.LocalIdentity);

            if (localActor != null)
            {
                // The count comes from the consumable whose RootItemDefId is "2000"; without one
                // the count is 0.
                var medkit = localActor.Consumables.FirstOrDefault(c => c.RootItemDefId == "2000");
                storage.CurrentMedkitCount = medkit != null ? medkit.Count : 0;
            }
        }

        private void Connect()
        {
            var wireBehaviour = GetComponent<HiveWireBehaviour>();
            var renderBehaviour = GetComponent<HiveRenderBehaviour>();
            var uiBehaviour = GetComponent<HiveUiBehaviour>();
            uiBehaviour.OverlayLayout.RenderText("Connecting".GetString() + "...");
            wireBehaviour.Connect();
            // "Joining..." replaces "Connecting..." as soon as Connect returns, before any join is
            // reported.
            uiBehaviour.OverlayLayout.RenderText("Joining".GetString() + "...");
            wireBehaviour.JoinListener.Subscribe(room =>
            {
                uiBehaviour.OverlayLayout.RenderText("Initializing".GetString() + "...");
            });
            wireBehaviour.InterruptListener.Subscribe(interruptUnit =>
            {
                // A connection interrupt shows the error text with the second argument set to
                // true.
                uiBehaviour.OverlayLayout.RenderText("Connection error".GetString(), true);
            });
            renderBehaviour.ActorRenderListener.Subscribe(_ =>
            {
                uiBehaviour.Initialize();
            });
        }
    }
}
