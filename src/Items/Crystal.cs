/*
 * Crystal weapon that fires a fan of meteor projectiles, limited by a cooldown. Update adds frame
 * time to timer, and Use refreshes the projectile count and cooldown from player stats before each
 * attempt. FireMeteor fires only when timer has passed the cooldown, then resets timer to 0.
 */
using UnityEngine;
using Inventory;
using Player;

// ReSharper disable once CheckNamespace
namespace Items
{
    public class Crystal : WeaponItem
    {
        private int projectileCount = 1;
        private float coolDown = 2;
        private float timer = 2;
        private GameObject _crystalPrefab;

        private void Start()
        {
            SpawnWeapon("Crystal");
        }

        public override void Use()
        {
            var dmg = 10f * PlayerStats.Instance.GetStatByName("DamageMultiplier");
            // The float stat is truncated, so a value of 2.9 fires 2 balls.
            projectileCount = (int) PlayerStats.Instance.GetStatByName("CrystalBalls");
            coolDown = PlayerStats.Instance.GetStatByName("CrystalCooldown");
            FireMeteor(dmg, 20);
        }

        protected void FireMeteor(float dmg, float force)
        {
            // Firing needs timer strictly greater than coolDown. A blocked call leaves timer
            // untouched, so it keeps counting.
            if (coolDown >= timer)
            {
                return;
            }

            var prefab = LoadPrefabs.Instance.GetParticleByKey("Meteor");
            for (var i = 0; i < projectileCount; i++)
            {
                var ball = Instantiate(prefab, gameObject.transform.position, Quaternion.identity);
                var playerMovement = player.GetComponent<PlayerMovement>();
                // Angles start at -floor(count/2)*120/count and step by 120/count degrees. Three
                // balls get -40, 0 and 40 degrees; two balls get -60 and 0.
                var aim = Rotate(playerMovement.GetVectorFromLookingDirection(),
                    -Mathf.Floor((float) projectileCount / 2) * 120 / projectileCount + i * (120f / projectileCount));
                ball.GetComponent<Rigidbody2D>().AddForce(aim * force, ForceMode2D.Impulse);
                var projectile = ball.GetComponent<Projectile>();
                projectile.player = player;
                projectile.damage = dmg;
                projectile.force = 1;
                projectile.direction = playerMovement.GetVectorFromLookingDirection();
            }

            timer = 0;
        }

        private void Update()
        {
            timer += Time.deltaTime;
        }

        /// <summary>
        /// Standard 2D rotation, counterclockwise for positive degrees: rotating (1,0) by 90 gives
        /// about (0,1).
        /// </summary>
        public Vector2 Rotate(Vector2 v, float degrees)
        {
            var sinus = Mathf.Sin(degrees * Mathf.Deg2Rad);
            var cosinus = Mathf.Cos(degrees * Mathf.Deg2Rad);

            var tx = v.x;
            var ty = v.y;
            v.x = (cosinus * tx) - (sinus * ty);
            v.y = (sinus * tx) + (cosinus * ty);
            return v;
        }
    }
}
