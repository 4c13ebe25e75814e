/*
 * Drives the whole game through the same text commands a user types ("click", "wait", "press",
 * "slide", "load") and checks the resulting scenes, components, stats, sounds and time scale.
 * GameTest restarts the game in its constructor and supplies shared helpers: one spawns an enemy
 * from the skull's prefab, one starts play with a distant enemy, one hands the player an item, and
 * one captures console output. The game's scenes, singletons and Time.timeScale are static, so the
 * assembly turns off parallel tests, and each test runs on its own fresh start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Enemies;
using Example;
using Inventory;
using Items;
using Menu;
using Pathfinding;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Each test starts the game afresh, as the README's start command does, and drives it
    /// with the commands a user types.</summary>
    public abstract class GameTest
    {
        /// <summary>
        /// xUnit builds a new test-class instance for every test, so this restarts the game before
        /// each one.
        /// </summary>
        protected GameTest() => Host.Start();

        /// <summary>
        /// Commands run in the given order, and Host.Run's result is dropped here, so
        /// QuitButtonsEndTheRun calls Host.Run itself to read it.
        /// </summary>
        protected static void Run(params string[] commands) => Array.ForEach(commands, c => Host.Run(c));

        /// <summary>
        /// The player is looked up by tag on every read, so after the player is destroyed this
        /// reads null, as HudFollowsHealthAndXp checks.
        /// </summary>
        protected static GameObject Player => GameObject.FindWithTag("Player");

        protected static Health PlayerHealth => Player.GetComponent<Health>();

        /// <summary>
        /// Tests compare whole arrays against this, so the order in which Engine.Scenes lists the
        /// scenes matters.
        /// </summary>
        protected static string[] Scenes => Engine.Scenes.Select(s => s.name).ToArray();

        /// <summary>
        /// Used to read private state, such as the level, the xp and the level-up button container.
        /// </summary>
        protected static object Field(object target, string name) => Host.Field(target, name);

        /// <summary>An enemy from the skull's prefab, sent at the player as the skull does.</summary>
        protected static Enemy SpawnEnemy(float x, float y)
        {
            // Single throws unless exactly one active SpawnSkull exists, and enemies[0] is the
            // first prefab in the skull's list.
            var skull = Host.Active<SpawnSkull>().Single().skull;
            var enemy = Object.Instantiate(skull.GetComponent<SkullBahaviour>().enemies[0], new Vector3(x, y), Quaternion.identity);
            // Setting the path target to the player's transform makes the enemy chase the player
            // right away.
            enemy.GetComponent<AIDestinationSetter>().target = Player.transform;
            return enemy.GetComponent<Enemy>();
        }

        /// <summary>Starts play with one enemy away from the player.</summary>
        protected static Enemy EnemyAway()
        {
            // The wait lets the queued scene loads finish, since SceneManager completes a load
            // only in a later frame.
            Run("click Play", "wait 1");
            var enemy = SpawnEnemy(5, 5);
            Run("wait 1");
            return enemy;
        }

        /// <summary>Hands the player an item, as a level-up choice does.</summary>
        protected static void Give(string item) => PlayerInventory.Instance.HandleItemPickup(
            ((List<ItemDetails>) Field(PlayerLevelUpUI.Instance, "dropableItems")).Find(i => i.name == item), 1, null);

        /// <summary>
        /// Everything written to Console.Out while the action runs is captured; the finally block
        /// restores the previous writer even if the action throws, so later output is not lost.
        /// </summary>
        protected static string Log(Action action)
        {
            var console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }

            return log.ToString();
        }
    }

    public class JobTests : GameTest
    {
        [Fact]
        public void PlayLoadsThePlaySceneAndTheLoadingScreenRemovesItself()
        {
            Run("click Play", "wait 1");
            // One frame after Play, exactly these three scenes are loaded, in this order.
            Assert.Equal(new[] { "PlayerUI", "Level", "DontDestroyOnLoad" }, Scenes);
            Assert.Empty(Host.Active<LoadingScreen>());
        }

        [Theory]
        [InlineData("Quit")]
        [InlineData("Exit")]
        public void QuitButtonsEndTheRun(string button) => Assert.False(Host.Run("click " + button));

        [Fact]
        public void SlidersWriteTheMixersParameters()
        {
            Run("slide Musik -10", "slide Player -20", "slide Soundefect -30");
            // Mixer i is read with parameter i, so Musik maps to Mixers[0].MyExposedParam, Player
            // to Mixers[1].musicVolEf and Soundefect to Mixers[2].musicVol; a parameter that
            // cannot be read gives NaN, which fails the comparison.
            var values = new[] { "MyExposedParam", "musicVolEf", "musicVol" }
                         .Select((p, i) => Host.Mixers[i].GetFloat(p, out var v) ? v : float.NaN);
            Assert.Equal(new[] { -10f, -20f, -30f }, values);
        }

        [Fact]
        public void EscapePausesAndResumes()
        {
            // The first escape shows PauseMenu and freezes time at 0, and the second hides the
            // menu and sets time back to 1.
            Run("click Play", "press escape");
            var pauseMenu = GameObject.FindWithTag("PlayerUI").GetChildByName("PauseMenu");
            Assert.True(pauseMenu.activeSelf);
            Assert.Equal(0, Time.timeScale);
            Run("press escape");
            Assert.False(pauseMenu.activeSelf);
            Assert.Equal(1, Time.timeScale);
        }

        [Fact]
        public void AnyKeyReturnsToTheMenu()
        {
            // From GameOver, any key (here q) goes back to the menu; playing again must yield the
            // same three scenes as a first start.
            Run("click Play", "load GameOver", "press q", "wait 1");
            Assert.Equal("MainMenu", Scenes[0]);
            Run("click Play", "wait 1");
            Assert.Equal(new[] { "PlayerUI", "Level", "DontDestroyOnLoad" }, Scenes);
        }

        [Fact]
        public void KeysMoveAndTurnThePlayer()
        {
            Run("click Play", "press d 11");
            // After 11 frames of d, the player is 1 unit to the right, checked to 3 decimal
            // places.
            Assert.Equal(1f, Player.transform.position.x, 3);
            Assert.Equal(Direction.Right, Player.GetComponent<PlayerMovement>().GetPlayerDirection());
            Assert.Equal(3f, Player.GetComponent<Animator>().GetFloat(Animator.StringToHash("direction")));
            Assert.NotEmpty(Player.GetComponent<AudioSource>().played);
            Run("press up 5");
            Assert.Equal(Direction.Up, Player.GetComponent<PlayerMovement>().GetPlayerDirection());
            Assert.Equal(1f, Player.GetComponent<Animator>().GetFloat(Animator.StringToHash("Vertical")));
        }

        [Fact]
        public void HudFollowsHealthAndXp()
        {
            Run("click Play", "wait 1");
            var bars = GameObject.FindWithTag("PlayerUI").GetChildByName("Bars").GetComponentsInChildren<Slider>();
            Assert.Equal(2, bars.Length);
            // Trace: TakeDamage(30) takes 100 to 70, and IncreaseHealth(50) would reach 120 but is
            // capped at 100.
            PlayerHealth.TakeDamage(30);
            Assert.Equal(70, bars[0].value);
            PlayerHealth.IncreaseHealth(50);
            Assert.Equal(100, PlayerHealth.currentHealth);
            // Walking right gathers xp: after 25 frames the bar shows 50; after 20 more the player
            // levels up, so the bar drops to 0 and its maximum becomes 400.
            Run("press d 25");
            Assert.Equal(50, bars[1].value);
            Run("press d 20");
            Assert.Equal(0, bars[1].value);
            Assert.Equal(400, bars[1].maxValue);
            PlayerHealth.TakeDamage(100);
            // The frame after the fatal hit, the player object is gone.
            Run("wait 1");
            Assert.Null(Player);
        }

        [Fact]
        public void XpItemsLevelUpAndStatsChangeByName()
        {
            Run("click Play", "press d 45");
            var stats = PlayerStats.Instance;
            // Field returns boxed values, so these casts require level and xp to be stored as
            // long.
            Assert.Equal((2L, 0L, 400L), ((long) Field(stats, "level"), (long) Field(stats, "xp"), stats.xpToLevel));
            stats.SetStatByName("AxeCount", 5);
            stats.IncreaseStatByName("AxeCount", 1);
            Assert.Equal(6, stats.GetStatByName("AxeCount"));
        }

        [Fact]
        public void LevelUpChoiceAppliesExactlyOneRewardAndResumes()
        {
            Run("click Play", "press d 45");
            // The level-up choice pauses time, and while it is paused space plays no swing sound.
            Assert.Equal(0, Time.timeScale);
            var played = Player.GetComponent<AudioSource>().played;
            var swings = played.Count;
            Run("press space");
            Assert.Equal(swings, played.Count);

            var labels = Host.Active<TextMeshProUGUI>().Select(t => t.text).ToList();
            Assert.Equal(5, labels.Count);
            var before = Host.Stats.stats.Sum(s => s.value);
            // The amount is the second-to-last word of the label, negated when the label starts
            // with Decrease; for example, a label ending in "2 %" gives 2, or -2 for a Decrease
            // label.
            var shown = (labels[0].StartsWith("Decrease") ? -1 : 1) * float.Parse(labels[0].Split(' ')[^2]);
            Run("click " + labels[0]);
            // Only the sum over all stats is compared, within 0.005, so the net change must equal
            // the shown amount.
            Assert.InRange(Host.Stats.stats.Sum(s => s.value) - before - shown, -0.005f, 0.005f);
            Assert.Equal(0, ((GameObject) Field(PlayerLevelUpUI.Instance, "buttonContainer")).transform.childCount);
            Assert.Equal(1, Time.timeScale);
            Run("press space");
            Assert.True(played.Count > swings);

            // At level 2, xpToLevel is 400, so this raises the next level-up offer; the last word
            // of the "Get Item" label must name a component type that is then on the player.
            PlayerStats.Instance.IncreaseXp(400);
            var item = Host.Active<TextMeshProUGUI>().First(t => t.text.StartsWith("Get Item")).text;
            Run("click " + item);
            Assert.Contains(Player.GetComponents<AItem>(), i => i.GetType().Name == item.Split(' ')[^1]);
        }

        [Fact]
        public void GroundItemsApplyOrJoinThePlayer()
        {
            Run("click Play");
            PlayerHealth.TakeDamage(30);
            // 20 frames down picks up a heal item: health goes from 70 to 90.
            Run("press s 20");
            Assert.Equal(90, PlayerHealth.currentHealth);
            Run("press w 40", "wait 1");
            var axe = Player.GetComponent<Axe>();
            Assert.NotNull(axe.itemHolder);
            // Once picked up, the axe gets an itemHolder and no longer lies on the ground.
            Assert.DoesNotContain(Host.Active<GroundItem>(), g => g.itemDetails.name == "Axe");

            var exp = Host.Active<GroundItem>().First(g => g.itemDetails.name == "Exp");
            exp.itemDetails.maxDropCount = 2;
            var drops = Enumerable.Range(0, 8).Select(_ => Object.Instantiate(exp.gameObject).GetComponent<GroundItem>()).ToList();
            Run("wait 1");
            // With maxDropCount set to 2, each of the eight clones draws a dropCount; both 1 and 2
            // must appear, and no other value.
            Assert.Equal(new[] { 1, 2 }, drops.Select(d => d.dropCount).Distinct().Order());
        }

        [Fact]
        public void ClubHitsTheEnemyInFrontAndTheSlashEnds()
        {
            // One frame of s turns the player to face down, toward the enemy at (0, -1.2).
            Run("click Play", "press s 1");
            var enemy = SpawnEnemy(0, -1.2f);
            Run("press space");
            var slash = Player.GetChildByName("SlashAnchor").transform.GetChild(0).gameObject;
            Assert.True(slash.activeSelf);
            // One club swing takes 100 to 80 and pushes the enemy downward, away from the player.
            Assert.Equal(80, enemy.GetComponent<Health>().currentHealth);
            Assert.True(enemy.GetComponent<Rigidbody2D>().velocity.y < 0);
            // A second swing while the slash plays does not restart it.
            Run("wait 9", "press space", "wait 6");
            Assert.False(slash.activeSelf);
        }

        [Fact]
        public void AxeChopsTreesAndHitsEnemies()
        {
            // Walking up 20 frames picks up the axe, then 20 frames left brings the player next to
            // a tree above y = 1.
            Run("click Play", "press w 20", "press a 20");
            Assert.NotNull(Player.GetComponent<Axe>());
            var tree = Host.Active<Health>().Single(h => h.name == "Tree" && h.transform.position.y > 1);
            var enemy = SpawnEnemy(-3, 2);
            Run("press space");
            Assert.Equal(85, tree.currentHealth);
            // The chopped tree gets three spawned children, in exactly this order.
            Assert.Equal(new[] { "Leaf(Clone)", "Random(Clone)", "Wood(Clone)" },
                         tree.transform.Cast<Transform>().Select(t => t.name));
            // The expected 79 is written as one hit of 20 and one of 1, both from a single press.
            Assert.Equal(100 - 20 - 1, enemy.GetComponent<Health>().currentHealth);
            Run("wait 9", "press space", "wait 6");
            Assert.False(Player.GetChildByName("SlashAnchor").transform.GetChild(0).gameObject.activeSelf);
        }

        [Fact]
        public void CrystalFiresAFanOfMeteorsOncePerCooldown()
        {
            Run("click Play");
            Give("Crystal");
            Run("press w 1");
            var enemy = SpawnEnemy(0, 3);
            // The second press falls within the cooldown, so only one fan of three meteors exists.
            Run("press space", "press space");
            Assert.Equal(3, Host.Active<Projectile>().Count());
            Run("wait 10");
            Assert.Equal(90, enemy.GetComponent<Health>().currentHealth);
            // One meteor hits the enemy, taking 100 to 90, and disappears, leaving the other two.
            Assert.Equal(2, Host.Active<Projectile>().Count());
            enemy.GetComponent<Health>().TakeDamage(100);
            Run("wait 100", "press space");
            // The enemy is killed so nothing stops the meteors; the count of 5 is the earlier two
            // plus a new fan of three after the cooldown.
            Assert.Equal(5, Host.Active<Projectile>().Count());
        }

        [Fact]
        public void WandThrowsRisingAxesOncePerCooldown()
        {
            Run("click Play");
            Give("Wand");
            Run("press w 1", "press space", "press space");
            var axes = Host.Active<Projectile>().ToList();
            Assert.Equal(2, axes.Count);
            // Both thrown axes move upward after one frame facing up.
            Assert.All(axes, a => Assert.True(a.GetComponent<Rigidbody2D>().velocity.y > 0));
            var enemy = SpawnEnemy(axes[0].transform.position.x, axes[0].transform.position.y);
            Run("wait 1");
            // An enemy placed on the first axe takes 20 in one frame, after which no projectile is
            // left.
            Assert.Equal(80, enemy.GetComponent<Health>().currentHealth);
            Assert.Empty(Host.Active<Projectile>());
        }

        [Fact]
        public void TorchIsPlacedAtThePlayer()
        {
            Run("click Play");
            Give("Torch");
            Run("press d 5");
            var position = Player.transform.position;
            Run("press space");
            // The torch is placed at exactly the player's position after moving, not at the start
            // point.
            Assert.Equal(position, Host.Active<Transform>().Single(t => t.name == "Torch(Clone)").position);
        }

        [Fact]
        public void SwordLogsItsUse()
        {
            Run("click Play");
            Give("Sword");
            // The sword's use shows only as console output, which Log captures.
            Assert.Contains("Use Sword!", Log(() => Run("press space")));
        }

        [Fact]
        public void EnemyChasesHitsAndIsKnockedBack()
        {
            Run("click Play", "wait 1");
            var enemy = SpawnEnemy(3, 0);
            Run("wait 5");
            // Within 5 frames the enemy spawned at x = 3 has moved toward the player, and its
            // sprite is flipped to face left.
            Assert.True(enemy.transform.position.x < 3);
            Assert.True(enemy.transform.GetChild(0).GetComponent<SpriteRenderer>().flipX);
            Assert.NotEmpty(enemy.GetComponent<AudioSource>().played);
            Run("wait 30");
            // After 30 more frames, one 10-point hit has landed on the player.
            Assert.Equal(90, PlayerHealth.currentHealth);

            var path = enemy.GetComponent<AIPath>();
            // A hit with knockback to the right stops pathing and plays a "Hit" sound; pathing
            // resumes within 40 frames.
            enemy.TakeDamage(1, Vector2.right * 5);
            Assert.False(path.canMove);
            Assert.StartsWith("Hit", enemy.GetComponent<AudioSource>().played.Last().name);
            Run("wait 10");
            Assert.True(enemy.transform.position.x > 0.5f);
            Run("wait 30");
            Assert.True(path.canMove);
        }

        [Fact]
        public void DamageFlashesTheEnemyAndPlaysASound()
        {
            var enemy = EnemyAway();
            var material = enemy.transform.GetChild(0).GetComponent<SpriteRenderer>().material;
            var played = enemy.GetComponent<AudioSource>().played;
            enemy.GetComponent<Health>().TakeDamage(10);
            // The shader's "hit" float is 1 right after damage and back at 0 eight frames later.
            Assert.Equal(1, material.GetFloat(Shader.PropertyToID("hit")));
            Assert.StartsWith("Hit", played.Last().name);
            Run("wait 8");
            Assert.Equal(0, material.GetFloat(Shader.PropertyToID("hit")));
        }

        [Fact]
        public void DeadEnemyDissolvesInPlaceThenGoes()
        {
            var enemy = EnemyAway();
            enemy.GetComponent<Health>().TakeDamage(100);
            Run("wait 2");
            var graphics = enemy.transform.GetChild(0);
            // Two frames after death, the path, physics and animator are all off, so the body
            // dissolves where it fell.
            Assert.False(enemy.GetComponent<AIPath>().canMove);
            Assert.False(enemy.GetComponent<Rigidbody2D>().simulated);
            Assert.False(graphics.GetComponent<Animator>().enabled);
            Assert.InRange(graphics.GetComponent<SpriteRenderer>().material.GetFloat(Shader.PropertyToID("Fade")), 1.01f, 1.99f);
            Run("wait 10");
            // This uses Unity's overloaded ==, which is true once the object is destroyed even
            // though the C# reference is still held.
            Assert.True(enemy == null);
        }

        [Fact]
        public void SkullsSpawnWithinTheAreaAndSendEnemies()
        {
            Run("click Play", "wait 300");
            Assert.Contains(Host.Active<AIDestinationSetter>(), e => e.target == Player.transform);
            var orbit = Host.Active<RotateAround>().First();
            // The Vector2 cast drops z, so this checks a planar orbit radius of 1 around the
            // target.
            Assert.Equal(1f, ((Vector2) (orbit.transform.position - orbit.target.transform.position)).magnitude, 3);

            Run("wait 1500");
            var skulls = Host.Active<SkullBahaviour>().ToList();
            Assert.Equal(3, skulls.Count);
            // After 1800 frames in all, exactly three skulls exist, each with x between -8 and 8.
            Assert.All(skulls, s => Assert.InRange(s.transform.position.x, -8, 8));
            skulls[0].GetComponent<Health>().TakeDamage(100);
            Run("wait 1");
            // One frame after a skull is killed, two remain; within 600 frames a third is back.
            Assert.Equal(2, Host.Active<SkullBahaviour>().Count());
            Run("wait 600");
            Assert.Equal(3, Host.Active<SkullBahaviour>().Count());
        }

        [Fact]
        public void HitsLeaveABloodSplat()
        {
            var enemy = EnemyAway();
            enemy.GetComponent<Health>().TakeDamage(5);
            Run("wait 1");
            var blood = Host.Active<Choose_Blood_sprite>().Single();
            // The splat's sprite must be one of its own BloodTypes.
            Assert.Contains(blood.GetComponent<SpriteRenderer>().sprite, blood.BloodTypes);
        }
    }
}
