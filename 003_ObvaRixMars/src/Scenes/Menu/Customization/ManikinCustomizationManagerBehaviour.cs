/*
 * Drives the menu mannequin. It toggles the GameObjects for the chosen head, legs and body skins,
 * sets an animator integer for the category being customized, and fills a skins collection with
 * the available skins of that category. Awake stores the component in the static Instance and
 * builds the legs lookup. When initializeAsLocal is set, Start binds the head, legs, body and
 * skins data to these updates; otherwise skins change only through SetSkins and the starter-pack
 * methods. Setting CurrentSkinType refreshes the animator, the collection and the linked buy
 * button together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using ObvaRix.Mars.Models.CustomizationActor;
using ObvaRix.Mars.Settings.Meta.MetaBehaviours;

namespace ObvaRix.Mars.Scenes.Menu.Customization
{
    public class ManikinCustomizationManagerBehaviour : MetaReflectorBehaviour
    {
        public static ManikinCustomizationManagerBehaviour Instance { get; private set; }

        /// <summary>
        /// Integers written to the animator under CustomizeTypeKey. Only head, legs and body have
        /// one.
        /// </summary>
        private const int HeadAnimatorId = 0;
        private const int ShirtAnimatorId = 1;
        private const int PantsAnimatorId = 2;
        private const string CustomizeTypeKey = "TypeId";
        
        #region Setuping
        
        /// <summary>
        /// Links one head skin to every object that makes up that head; these objects are toggled
        /// together.
        /// </summary>
        [Serializable]
        private class SkinObj
        {
            [SerializeField] public HeadSkin Head;
            [SerializeField] public GameObject[] HeadsObjects;
        }

        /// <summary>
        /// For each body skin, holds its root object plus the renderer and the material applied
        /// when that skin is selected.
        /// </summary>
        [Serializable]
        private class BodyesObjects
        {
            [SerializeField] public BodySkin Body;
            [SerializeField] public GameObject BodyesObject;
            [SerializeField] public SkinnedMeshRenderer MeshRenderer;
            [SerializeField] public Material Material;
        }

        /// <summary>
        /// Built in Awake by position: the i-th LegsSkin value maps to legsObjects[i].
        /// </summary>
        private Dictionary<LegsSkin, GameObject> legsObjectsDictionary;
        private SkinType? currentSkinType;
        
        [SerializeField]
        private BuySkinButtonBehaviour buySkinButtonBehaviour;

        [SerializeField] 
        private Animator manikinAnimator;

        [Header("Clothings Layout")]
        [SerializeField] private SkinObj[] skinsObjects;
        [SerializeField] private GameObject[] legsObjects;
        [SerializeField] private BodyesObjects[] bodyesObjects;
        [SerializeField] private Sprite[] sprayTextures;
        [SerializeField] private SkinsCollectionBehaviour skinsCollectionBehaviour;
        
        [SerializeField] private bool initializeAsLocal;
        
        [Header("Armor Objects")]
        [SerializeField] private GameObject flakMeshObject;
        [SerializeField] private GameObject helmetMeshObject;

        #endregion
        
        #region Implementation

        private void Awake()
        {
            Instance = this;
            // This must run before the Start bindings and any SetSkins call, because the legs
            // ChangedSkin reads this dictionary.
            legsObjectsDictionary = InitDictionary<LegsSkin>(legsObjects);
        }

        [UsedImplicitly]
        private void Start()
        {
            if (initializeAsLocal)
            {
                Init(pref => pref.Head, pref => pref.Head, pref => ChangedSkin(pref, skinsObjects));
                Init(pref => pref.Legs, pref => pref.Legs, pref => ChangedSkin(pref, legsObjectsDictionary, legsObjects));
                Init(pref => pref.Body, pref => pref.Body, pref => ChangedSkin(pref, bodyesObjects));
                Init(pref => pref.Skins, pref => pref.Skins, pref => UpdatedSkinsifNeeded());
            }
        }

        /// <summary>
        /// The setter re-applies the category even when the value is unchanged or null; a null
        /// value still reaches the buy button.
        /// </summary>
        public SkinType? CurrentSkinType
        {
            get { return currentSkinType; }
            set
            {
                currentSkinType = value;
                UpdatedSkinsifNeeded();
            }
        }

        public void SetSkins(HeadSkin headSkin, LegsSkin legsSkin, BodySkin bodySkin)
        {
            ChangedSkin(headSkin, skinsObjects);
            ChangedSkin(legsSkin, legsObjectsDictionary, legsObjects);
            ChangedSkin(bodySkin, bodyesObjects);
        }

        private static void ChangedSkin(HeadSkin skin, SkinObj[] skinsObjects)
        {
            // First throws if no entry matches the skin, so every HeadSkin used needs an entry.
            // All heads are disabled before the match is enabled, so an object shared by two
            // entries ends up active when either one is chosen.
            var curentSkinObject = skinsObjects.First(x => x.Head == skin);
            foreach (var skinsObject in skinsObjects)
            {
                foreach (var t in skinsObject.HeadsObjects)
                {
                    t.SetActive(false);
                }
            }

            foreach (var t in curentSkinObject.HeadsObjects)
            {
                t.SetActive(true);
            }
        }

        private static void ChangedSkin(BodySkin skin, BodyesObjects[] bodyesObjects)
        {
            var curentSkinObject = bodyesObjects.First(x => x.Body == skin);
            foreach (var skinsObject in bodyesObjects)
            {
                skinsObject.BodyesObject.SetActive(false);
            }

            curentSkinObject.BodyesObject.SetActive(true);
            // The material is assigned on every selection, so each choice replaces whatever
            // material the renderer had before.
            curentSkinObject.MeshRenderer.material = curentSkinObject.Material;
        }

        private static void ChangedSkin<TSkin>(TSkin skin, Dictionary<TSkin, GameObject> skinsDictionary, GameObject[] skinsObjects)
        {
            // The indexer throws if the skin got no object when the dictionary was built, for
            // example when legsObjects is shorter than the enum.
            var curentSkinObject = skinsDictionary[skin];
            foreach (var skinsObject in skinsObjects)
            {
                skinsObject.SetActive(skinsObject == curentSkinObject);
            }
        }

        private static Dictionary<TSkin, GameObject> InitDictionary<TSkin>(GameObject[] skinsObjects)
        {
            var legsDictionary = new Dictionary<TSkin, GameObject>();
            // Enum.GetValues returns an array of the enum's own type, so this match succeeds when
            // TSkin is an enum. Pairing is by position: if legsObjects has 3 entries, only the
            // first three enum values get objects. An array longer than the enum throws an index
            // error.
            if (Enum.GetValues(typeof(TSkin)) is TSkin[] skins)
            {
                for (var i = 0; i < skinsObjects.Length; i++)
                {
                    legsDictionary.Add(skins[i], skinsObjects[i]);
                }
            }

            return legsDictionary;
        }

        private void UpdatedSkinsifNeeded()
        {
            // The animator and collection refresh only when a category is chosen.
            if (CurrentSkinType != null)
            {
                UpdatedSelectingType(CurrentSkinType.Value);
            }
            
            if (null != buySkinButtonBehaviour)
            {
                // The buy button also receives null, and in that case it does nothing.
                buySkinButtonBehaviour.UpdatedSelectingType(CurrentSkinType);
            }
        }

        private void UpdatedSelectingType(SkinType value)
        {
            if (null == manikinAnimator || null == skinsCollectionBehaviour)
            {
                return;
            }
            
            // Spray has no animator id, so selecting it keeps the last animator value while the
            // collection still switches to sprays.
            if (value == SkinType.Head)
            {
                manikinAnimator.SetInteger(CustomizeTypeKey, HeadAnimatorId);
            }
            else if (value == SkinType.Legs)
            {
                manikinAnimator.SetInteger(CustomizeTypeKey, PantsAnimatorId);
            }
            else if (value == SkinType.Body)
            {
                manikinAnimator.SetInteger(CustomizeTypeKey, ShirtAnimatorId);
            }
            
            // The collection receives only the available skins whose Type matches the chosen
            // category.
            skinsCollectionBehaviour.UpdateValue(CustomizationManager.Instance.GetAvalibleSkins.Where(x => x.Type == value).ToArray());
        }

        public void SetArmorSkin(bool isFlak, bool isHelmet)
        {
            flakMeshObject.SetActive(isFlak);
            helmetMeshObject.SetActive(isHelmet);
        }

        public void ShowStarterPackModel()
        {
            // Previews Shirt4 without changing Data; RevertFromStarterPack restores the body
            // stored in Data.
            ChangedSkin(BodySkin.Shirt4, bodyesObjects);
        }

        public void RevertFromStarterPack()
        {
            ChangedSkin(Data.Body, bodyesObjects);
        }

        #endregion
    }
}
