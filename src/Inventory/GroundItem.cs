using UnityEngine;

namespace Inventory
{
    [RequireComponent(typeof(CircleCollider2D))]
    public class GroundItem : MonoBehaviour
    {
        public ItemDetails itemDetails;
        [HideInInspector] public int dropCount;
        [SerializeField] private SpriteRenderer spriteRenderer;
        private CircleCollider2D _collider;

        private void Start()
        {
            _collider = GetComponent<CircleCollider2D>();
            _collider.isTrigger = true;
            spriteRenderer.sprite = itemDetails.sprite;
            // The int Random.Range excludes maxDropCount, so with min 1 and max 2 the result is
            // always 1; equal bounds return min.
            dropCount = Random.Range(itemDetails.minDropCount, itemDetails.maxDropCount);
        }
    }
}
