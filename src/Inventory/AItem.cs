/*
 * Base for usable items: subclasses must implement Use, may override the empty SecondaryUse, and
 * share player, hand, slash-anchor and audio references.
 */
using System;
using UnityEngine;

namespace Inventory
{
    [Serializable]
    public abstract class AItem : MonoBehaviour, IItem
    {
        public GameObject player;
        public GameObject mainHand;
        public GameObject slashAnchor;
        public AudioSource audioSource;

        public abstract void Use();

        public virtual void SecondaryUse()
        {
            
        }
    }
}
