using System;
using Inventory;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Singleton on the player that picks up ground items: instant items apply at once, any other item
    /// adds its behaviour from Scripts/Items to the player.
    /// </summary>
    public class PlayerInventory : MonoBehaviour
    {
        public static PlayerInventory Instance;
        [SerializeField] private GameObject mainHand;
        [SerializeField] private GameObject slashAnchor;
        [SerializeField] private AudioSource audioSource;

        private void Awake()
        {
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        public void HandleItemPickup(ItemDetails item, int count, GroundItem groundItem)
        {
            if (item.isInstantUse)
            {
                item.UseInstant(gameObject, item.value * count);
            }
            else if (item.itemBehaviour != null)
            {
                // The behaviour is the script asset, whose name is its class name.
                var behaviour = (AItem) gameObject.AddComponent(Type.GetType("Items." + item.itemBehaviour.name));
                behaviour.player = gameObject;
                behaviour.mainHand = mainHand;
                behaviour.slashAnchor = slashAnchor;
                behaviour.audioSource = audioSource;
            }

            if (groundItem != null)
            {
                Destroy(groundItem.gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D col)
        {
            var groundItem = col.GetComponent<GroundItem>();
            if (groundItem != null)
            {
                HandleItemPickup(groundItem.itemDetails, groundItem.dropCount, groundItem);
            }
        }
    }
}
