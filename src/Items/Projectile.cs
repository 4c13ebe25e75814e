using Enemies;
using UnityEngine;

namespace Items
{
    /// <summary>
    /// Thrown or fired by the Crystal and the Wand, which set its fields on every shot. It damages the
    /// first solid collider on the Enemies layer that it meets, then destroys itself.
    /// </summary>
    public class Projectile : MonoBehaviour
    {
        public GameObject player;
        public float damage;
        public float force;
        public Vector2 direction;

        private void OnTriggerEnter2D(Collider2D col)
        {
            if (col.isTrigger || col.gameObject.layer != LayerMask.NameToLayer("Enemies"))
            {
                return;
            }

            var enemy = col.GetComponent<Enemy>();
            var health = col.GetComponent<Health>();

            if (enemy != null)
            {
                enemy.TakeDamage(damage, direction * force);
            }
            else if (health != null)
            {
                health.TakeDamage(damage);
            }

            Destroy(gameObject);
        }
    }
}
