/*
 * Pins down rules of single components that the job tests leave open: death events and
 * destruction, one level per xp gain, unknown stat names, the enemy's attack timing, which layer
 * projectiles hurt, and facing under diagonal input. Each test starts from GameTest's fresh game
 * and drives it with the same commands.
 */
using System.Linq;
using Enemies;
using Example;
using Player;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace Tests
{
    public class RuleTests : GameTest
    {
        [Fact]
        public void KillingHitRaisesDeathBleedsAndDestroysOnlyWhenAsked()
        {
            Run("click Play", "wait 1");
            var tree = Host.Active<Health>().First(h => h.name == "Tree");
            var enemy = SpawnEnemy(5, 5).GetComponent<Health>();
            var deaths = 0;
            tree.OnDeath += () => deaths++;
            enemy.OnDeath += () => deaths++;
            tree.TakeDamage(100);
            enemy.TakeDamage(100);
            Run("wait 1");
            // Both kills raise OnDeath, but only the tree's Health destroys its object.
            Assert.Equal(2, deaths);
            Assert.True(tree == null);
            Assert.False(enemy == null);
            // Only one of the two deaths leaves a blood splat.
            Assert.Single(Host.Active<Choose_Blood_sprite>());
        }

        [Fact]
        public void OneLevelPerGainAndMissingStatsReadZero()
        {
            Run("click Play", "wait 1");
            var stats = PlayerStats.Instance;
            // Even 5000 xp yields a single level, with the excess dropped: level 2, xp 0, next
            // threshold 400.
            stats.IncreaseXp(5000);
            Assert.Equal((2L, 0L, 400L), ((long) Field(stats, "level"), (long) Field(stats, "xp"), stats.xpToLevel));
            // 399 stays below 400, so the level holds; one more reaches it, giving level 3 and a
            // new threshold of 900.
            stats.IncreaseXp(399);
            Assert.Equal(2L, Field(stats, "level"));
            stats.IncreaseXp(1);
            Assert.Equal((3L, 900L), ((long) Field(stats, "level"), stats.xpToLevel));

            var total = Host.Stats.stats.Sum(s => s.value);
            // An unknown stat name is ignored when set or increased and reads as 0, so the sum
            // over all stats stays the same.
            stats.SetStatByName("Luck", 3);
            stats.IncreaseStatByName("Luck", 3);
            Assert.Equal(0, stats.GetStatByName("Luck"));
            Assert.Equal(total, Host.Stats.stats.Sum(s => s.value));
        }

        [Fact]
        public void EnemyHitsOncePerAttackDelayAndNotWhileStopped()
        {
            Run("click Play", "wait 1");
            // One second between attacks, so that no skull's enemy comes in the meantime.
            SpawnEnemy(0.5f, 0).Set("attackDelay", 1f).TakeDamage(0, Vector2.zero);
            Run("wait 30");
            Assert.Equal(100, PlayerHealth.currentHealth);
            Run("wait 20");
            // The checks bracket each hit: the first lands between frames 30 and 50, none lands by
            // 80, and the second lands by 90.
            Assert.Equal(90, PlayerHealth.currentHealth);
            Run("wait 30");
            Assert.Equal(90, PlayerHealth.currentHealth);
            Run("wait 10");
            Assert.Equal(80, PlayerHealth.currentHealth);
        }

        [Fact]
        public void ProjectilesHurtOnlyWhatIsOnTheEnemiesLayer()
        {
            Run("click Play");
            Give("Crystal");
            Run("press a 10", "press w 1");
            var skull = Object.Instantiate(Host.Active<SpawnSkull>().Single().skull, new Vector3(-1, 3), Quaternion.identity);
            Run("press space", "wait 10");
            // The skull, on the enemies layer, takes a 10-point meteor hit, while every tree keeps
            // 100.
            Assert.Equal(90, skull.GetComponent<Health>().currentHealth);
            Assert.All(Host.Active<Health>().Where(h => h.name == "Tree"), t => Assert.Equal(100, t.currentHealth));
        }

        [Fact]
        public void DiagonalInputKeepsTheLastFacing()
        {
            Run("click Play", "press up 1");
            // Keyboard.Press holds d across the next command, so w and d are down together.
            Keyboard.Press("d");
            Run("press w 10");
            Keyboard.Release("d");
            Assert.Equal(Direction.Up, Player.GetComponent<PlayerMovement>().GetPlayerDirection());
            // The player moves right while facing stays Up, the last single direction.
            Assert.True(Player.transform.position.x > 0.5f);
        }
    }
}
