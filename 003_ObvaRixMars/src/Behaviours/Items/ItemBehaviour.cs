/*
 * Unity component that binds an Item model to a scene object and, when a Text is assigned, labels
 * it with the item id.
 */
using UnityEngine;
using UnityEngine.UI;
using ObvaRix.Mars.Engine.Models.Commons;

namespace ObvaRix.Mars.Behaviours.Items
{
    public class ItemBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Text title;

        public Item Item { get; private set; }

        public ItemBehaviour()
        {
        }

        public void Initialize(Item item)
        {
            Item = item;

            // With no Text assigned, only Item is stored; otherwise an item with id 42 shows
            // "ItemId-42".
            if (null != title)
            {
                title.text = "ItemId-" + item.Id;
            }
        }
    }
}
