/*
 * Item that places a torch prefab, loaded by key in Start, at the player's position on each Use.
 * Nothing spawns if the lookup returned null.
 */
using UnityEngine;
using Inventory;

namespace Items
{
    public class Torch : AItem
    {
        private GameObject _torchPrefab;

        private void Start()
        {
            _torchPrefab = LoadPrefabs.Instance.GetGameObjectByKey("Torch");
        }

        public override void Use()
        {
            if (_torchPrefab == null)
            {
                return;
            }

            Instantiate(_torchPrefab, player.transform.position, Quaternion.identity);
        }
    }
}
