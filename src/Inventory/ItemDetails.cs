/*
 * Asset describing one item type: display data, stacking flags, an optional instant effect applied
 * through UseInstant, and the inclusive drop-count range that GroundItem rolls from when it
 * starts.
 */
using Player;
using UnityEngine;

namespace Inventory
{
    [System.Serializable]
    [CreateAssetMenu(fileName = "ItemDetail", menuName = "Items/New Item Detail", order = 0)]
    public class ItemDetails : ScriptableObject
    {
        [Header("Item Details")]
        public string name;
        public Sprite sprite;
        public string description;
        public int weight;
        public int value;
        
        [Header("Pls put in Scripts/Items thx")] public Object itemBehaviour;

        [Header("Stack Behaviour")]
        public int count;
        public bool isStackable;
        public bool isConsumable;

        [Header("Instant Use")] 
        public bool isInstantUse;
        public InstantType instantType;
        /// <summary>
        /// Does nothing unless isInstantUse is set. Exp sends useValue to the PlayerStats
        /// singleton, Health sends it to the Health component on the given player, and any other
        /// type is ignored.
        /// </summary>
        public void UseInstant(GameObject player, int useValue)
        {
            if (!isInstantUse)
            {
                return;
            }

            switch (instantType)
            {
                case InstantType.Exp:
                    PlayerStats.Instance.IncreaseXp(useValue);
                    break;
                case InstantType.Health:
                    player.GetComponent<Health>().IncreaseHealth(useValue);
                    break;
            }
        }

        [Header("Drop Behaviour")]
        public int minDropCount = 1;
        public int maxDropCount = 1;
    }
}
