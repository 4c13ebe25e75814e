/*
 * Wand weapon that throws spinning axe projectiles in a fan leaning upward, limited by a cooldown.
 * Update accumulates timer, and Use reads the count and cooldown from the AxeCount and AxeCooldown
 * stats. FireAxe fires only once timer exceeds the cooldown, then resets it to 0.
 */
using Inventory;
using Player;
using UnityEngine;

namespace Items
{
    public class Wand : WeaponItem
    {
        private int projectileCount = 1;
        private float coolDown = 2;
        private float timer = 2;

        private void Start()
        {
            SpawnWeapon("Wand");
        }

        public override void Use()
        {
            var dmg = 10f * PlayerStats.Instance.GetStatByName("DamageMultiplier");
            projectileCount = (int) PlayerStats.Instance.GetStatByName("AxeCount");
            coolDown = PlayerStats.Instance.GetStatByName("AxeCooldown");
            FireAxe(dmg, 6);
        }

        protected void FireAxe(float dmg, float force)
        {
            if (coolDown >= timer)
            {
                return;
            }

            var prefab = LoadPrefabs.Instance.GetGameObjectByKey("AxeThrow");
            for (var i = 0; i < projectileCount; i++)
            {
                var ball = Instantiate(prefab, gameObject.transform.position, Quaternion.identity);
                var playerMovement = player.GetComponent<PlayerMovement>();
                // A moving player throws 1.4 times harder, and a random factor from 1 to 1.4
                // varies each throw. With base force 6, the impulse ranges from 6 to about 11.8.
                var speedBoost = playerMovement.IsRunning() ? 1.4f : 1f;
                // The base aim averages up with the facing vector, so facing right gives (0.5,
                // 0.5). The spread steps by 30/count degrees, so three axes go out at -10, 0 and
                // 10 degrees.
                var aim = Rotate((Vector2.up + playerMovement.GetVectorFromLookingDirection()) / 2,
                    -Mathf.Floor((float) projectileCount / 2) * 30 / projectileCount + i * (30f / projectileCount));
                ball.GetComponent<Rigidbody2D>().AddForce(aim * (force * speedBoost * Random.Range(1, 1.4f)),
                    ForceMode2D.Impulse);
                // A fixed torque of 12 makes each thrown axe spin.
                ball.GetComponent<Rigidbody2D>().AddTorque(12);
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
