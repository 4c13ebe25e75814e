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
            // The int Random.Range excludes its upper bound, so one is added to include
            // maxDropCount.
            dropCount = Random.Range(itemDetails.minDropCount, itemDetails.maxDropCount + 1);
        }
    }
}
