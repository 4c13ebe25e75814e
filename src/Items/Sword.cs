/*
 * Item whose Use only writes a log message.
 */
using UnityEngine;
using Inventory;

namespace Items
{
    public class Sword : AItem
    {
        public override void Use()
        {
            Debug.Log("Use Sword!");
        }
    }
}
