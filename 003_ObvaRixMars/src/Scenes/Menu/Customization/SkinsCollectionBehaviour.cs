/*
 * Fills its container with one skin tile per SkinDef. Existing child tiles are reused in order,
 * and new ones are instantiated from itemSkinPrefab for any skins left over.
 */
using System.Collections.Generic;
using UnityEngine;
using ObvaRix.Mars.Models.CustomizationActor;

namespace ObvaRix.Mars.Scenes.Menu.Customization
{
    public class SkinsCollectionBehaviour : MonoBehaviour
    {
        [SerializeField] private GameObject itemSkinPrefab;

        public void UpdateValue(SkinDef[] value)
        {
            // A null array leaves every tile as it was.
            if (value != null)
            {
                var skins = new Queue<SkinDef>(value);
                // Passing true includes inactive tiles, so tiles hidden by an earlier call are
                // reused.
                var skinsItemBeheviours = gameObject.GetComponentsInChildren<SkinItemBehaviour>(true);
                foreach (var skinsItemBehaviour in skinsItemBeheviours)
                {
                    // Example: with 5 tiles and 3 skins, the first three tiles are filled and the
                    // last two are cleared and hidden. With 3 tiles and 5 skins, all three are
                    // filled and two more are created below.
                    var work = skins.Count > 0;
                    // Clearing first makes a hidden tile drop its stale skin and selection.
                    skinsItemBehaviour.SetSkin(null);
                    skinsItemBehaviour.gameObject.SetActive(work);

                    if (work)
                    {
                        skinsItemBehaviour.SetSkin(skins.Dequeue());
                    }
                }

                // By this point the queue holds only the skins that no existing tile took.
                foreach (var skin in skins)
                {
                    var go = Instantiate(itemSkinPrefab, gameObject.transform, false);
                    var skinItemBehaviour = go.GetComponent<SkinItemBehaviour>();
                    skinItemBehaviour.SetSkin(skin);
                }
            }
        }
    }
}
