/*
 * Sets the sprite and sorting order on an assigned SpriteRenderer, which SprayBehaviour also reads
 * to animate its material.
 */
using UnityEngine;

namespace ObvaRix.Mars.Sources.Behaviours.Items
{
    public class SprayRenderBehaviour : MonoBehaviour
    {
        [SerializeField]
        private SpriteRenderer spriteRenderer;

        public SpriteRenderer SpriteRenderer
        {
            get { return spriteRenderer; }
        }

        public void Initialize(Sprite sprite, int sortingOrder = 1)
        {
            spriteRenderer.sprite = sprite;
            spriteRenderer.sortingOrder = sortingOrder;
        }
    }
}
