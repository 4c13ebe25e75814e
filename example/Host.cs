// The example plays the host's part: it builds the game's scenes and assets with the values the
// editor would hold (art and sound are blank placeholders), runs the frame loop and feeds the
// keyboard and clicks from typed commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Enemies;
using Inventory;
using Items;
using Menu;
using Player;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Example
{
    /// <summary>
    /// Host is the one static entry point, and its static state is shared across calls. Start must
    /// run before Run or Show, because it fills Stats and Mixers and registers the scenes. After
    /// that, each Run call advances the game by whole frames.
    /// </summary>
    public static class Host
    {
        /// <summary>
        /// A fixed seed makes Random give the same sequence on every run, so the same commands
        /// replay the same game.
        /// </summary>
        public const int Seed = 7;
        /// <summary>
        /// Filled in RegisterScenes and handed to the player's PlayerStats through Set("statsItem",
        /// Stats). Show therefore prints the values that asset holds, not a copy.
        /// </summary>
        public static PlayerStatsObject Stats;
        /// <summary>
        /// Index i here pairs with MixerParameters[i] in Show, and with the order of the tuple
        /// given to changeAudioMixer. All three must keep the same order.
        /// </summary>
        public static AudioMixer[] Mixers;
        /// <summary>
        /// There is one parameter per mixer, in the same order as Mixers. Show reads mixer i's
        /// value under MixerParameters[i].
        /// </summary>
        private static readonly string[] MixerParameters = { "MyExposedParam", "musicVolEf", "musicVol" };
        /// <summary>
        /// Set to true by Start and cleared by the Application.quitting handler. Run and Frames
        /// both check it, so no frame runs after the game quits.
        /// </summary>
        private static bool _running;

        public static void Main()
        {
            Start();
            string line;
            // _running is tested before ReadLine, so no further line is read once the game has
            // quit. The loop also ends at the end of input or when Run returns false.
            while (_running && (line = Console.ReadLine()) != null && Run(line))
            {
            }
        }

        /// <summary>Builds the assets, registers the scenes and opens the main menu.</summary>
        public static void Start()
        {
            // Reset comes first, so a repeated Start drops the previous scenes, objects and
            // builders before RegisterScenes adds the builders again.
            Engine.Reset();
            Random.InitState(Seed);
            _running = true;
            Application.quitting += () => _running = false;
            RegisterScenes();
            // The main menu is requested here, and the frame that follows builds and starts it.
            // The first typed command therefore already finds its buttons.
            SceneManager.LoadScene("MainMenu");
            Engine.Frame();
        }

        /// <summary>Runs one typed command; false once the run ends.</summary>
        public static bool Run(string line)
        {
            // Repeated spaces produce no empty words. A blank line leaves words empty, so
            // FirstOrDefault gives null and the default branch reports it.
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            // Everything after the command word, joined with single spaces. For example, "click
            // Main   Menu" searches for "Main Menu".
            var argument = string.Join(' ', words.Skip(1));
            // The default count is 1. A TryParse in a case guard overwrites it. A failed parse
            // makes that guard false, so the input falls through to default.
            var count = 1;
            switch (words.FirstOrDefault())
            {
                // && binds tighter than ||. So "press space" holds the key one frame, and "press
                // space 5" holds it five.
                case "press" when words.Length == 2 || words.Length == 3 && int.TryParse(words[2], out count):
                    // Only the four direction words are expanded, so "up" becomes "upArrow". Every
                    // other word, such as "space", "escape" or "w", is passed on as the key name
                    // itself.
                    var key = words[1] is "up" or "down" or "left" or "right" ? words[1] + "Arrow" : words[1];
                    UnityEngine.InputSystem.Keyboard.Press(key);
                    // The key stays pressed for the whole count and is released afterwards,
                    // whether Frames ran them all or stopped at quit.
                    Frames(count);
                    UnityEngine.InputSystem.Keyboard.Release(key);
                    break;
                // Zero or a negative count runs no frame at all.
                case "wait" when words.Length == 2 && int.TryParse(words[1], out count):
                    Frames(count);
                    break;
                case "click" when words.Length > 1:
                    // The first match in scene order wins. A match is a button whose object name
                    // starts with the argument, or whose child label text does. "== true" treats a
                    // missing label or missing text as no match.
                    var button = Active<Button>().FirstOrDefault(b => b.name.StartsWith(argument) ||
                        b.GetComponentInChildren<TextMeshProUGUI>()?.text?.StartsWith(argument) == true);
                    // The lambda only runs when a button was found. A miss prints the message and
                    // runs no frame.
                    Act(button, () => button.onClick.Invoke(), $"no button {argument}");
                    break;
                // InvariantCulture makes "-20.5" parse the same under any locale. The slider is
                // found by its exact object name, as in "slide Musik -20".
                case "slide" when words.Length == 3 && float.TryParse(words[2], CultureInfo.InvariantCulture, out var value):
                    var slider = Active<Slider>().FirstOrDefault(s => s.name == words[1]);
                    Act(slider, () => slider.value = value, $"no slider {words[1]}");
                    break;
                case "load" when words.Length > 1:
                    // The scene name may contain spaces, since argument is the rest of the line.
                    // The single frame that follows builds the scene.
                    SceneManager.LoadScene(argument);
                    Frames(1);
                    break;
                case "show":
                    Show();
                    break;
                case "quit":
                    // Quit ends the loop at once, without running a frame.
                    return false;
                default:
                    Console.WriteLine($"unknown command or arguments: {line}");
                    break;
            }

            // A command that made the game quit, such as the menu's Quit button, also ends the
            // loop here.
            return _running;
        }

        private static void Frames(int count)
        {
            // Stops early once the game quits, so a long "wait" does not run past a quit.
            for (var i = 0; i < count && _running; i++)
            {
                Engine.Frame();
            }
        }

        /// <summary>
        /// After a successful action, one frame runs so the effects of the action's listeners show
        /// up before the next command.
        /// </summary>
        private static void Act(Object target, Action action, string missing)
        {
            if (target == null)
            {
                Console.WriteLine(missing);
                return;
            }

            action();
            Frames(1);
        }

        /// <summary>
        /// Searches the roots of every loaded scene plus the DontDestroyOnLoad scene, then their
        /// children. Results come in scene order, then hierarchy order.
        /// </summary>
        public static IEnumerable<T> Active<T>() =>
            Engine.Scenes.SelectMany(s => s.GetRootGameObjects()).SelectMany(g => g.GetComponentsInChildren<T>());

        private static void Show()
        {
            Console.WriteLine($"scenes: {string.Join(", ", Engine.Scenes.Select(s => s.name))}; time scale {Time.timeScale}");
            foreach (var scene in Engine.Scenes)
            {
                Console.WriteLine($"[{scene.name}]");
                Array.ForEach(scene.GetRootGameObjects(), root => Print(root, "  "));
            }

            // The player line appears only once a PlayerStats instance exists, that is, after the
            // PlayerUI scene has run its Awake.
            var player = PlayerStats.Instance;
            if (player != null)
            {
                // level and xp are read through Field, which reaches non-public fields as well.
                // The stat list comes from the shared Stats asset.
                Console.WriteLine($"player: level {Field(player, "level")}, xp {Field(player, "xp")}/{player.xpToLevel}, " +
                                  string.Join(", ", Stats.stats.Select(s => $"{s.name} {s.value:0.00}")));
            }

            // Prints "unset" when GetFloat returns false for that mixer's parameter.
            Console.WriteLine("mixers: " + string.Join(", ", Mixers.Select((m, i) =>
                $"{m.name} {MixerParameters[i]} {(m.GetFloat(MixerParameters[i], out var v) ? v.ToString("0.00") : "unset")}")));
        }

        private static void Print(GameObject gameObject, string indent)
        {
            // An inactive object is skipped together with all its children. This hides, for
            // example, the pause menu and the level-up button container until they are shown.
            if (!gameObject.activeSelf)
            {
                return;
            }

            var p = gameObject.transform.position;
            var line = $"{indent}{gameObject.name} ({p.x:0.00}, {p.y:0.00})";
            // Details are appended only for components the object has. "0.##" drops trailing
            // zeros, so 20 prints as "20" and 12.5 as "12.5".
            if (gameObject.GetComponent<Health>() is { } health)
            {
                line += $" health {health.currentHealth:0.##}/{health.maxHealth:0.##}";
            }

            if (gameObject.GetComponent<Slider>() is { } slider)
            {
                line += $" slider {slider.value:0.##}/{slider.maxValue:0.##}";
            }

            if (gameObject.GetComponent<TextMeshProUGUI>() is { } label)
            {
                line += $" label \"{label.text}\"";
            }

            // Shows only the most recent entry of the source's played list. ?. keeps objects
            // without an AudioSource from failing.
            if (gameObject.GetComponent<AudioSource>()?.played.LastOrDefault() is { } clip)
            {
                line += $" played {clip.name}";
            }

            Console.WriteLine(line);
            // Each level of the hierarchy is indented two more spaces than its parent.
            foreach (Transform child in gameObject.transform)
            {
                Print(child.gameObject, indent + "  ");
            }
        }

        /// <summary>Reads a serialized field, as the inspector shows it.</summary>
        public static object Field(object target, string name) => FieldInfo(target, name).GetValue(target);

        /// <summary>Writes a serialized field, as the editor does.</summary>
        public static T Set<T>(this T target, string name, object value)
        {
            // Returns the target, so calls can be chained, as in
            // AddComponent<Enemy>().Set(...).Set(...).
            FieldInfo(target, name).SetValue(target, value);
            return target;
        }

        /// <summary>
        /// Starts at the runtime type and walks up through the base types, so a field declared on a
        /// base class is found. The name must exist on the type or one of its bases.
        /// </summary>
        private static FieldInfo FieldInfo(object target, string name)
        {
            for (var type = target.GetType();; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                {
                    return field;
                }
            }
        }

        /// <summary>
        /// The assets made here are shared by closures with the scene builders. Each builder runs
        /// on every load of its scene and creates fresh objects that point at the same assets.
        /// </summary>
        private static void RegisterScenes()
        {
            // Assets: made before any scene is loaded, they get no messages.
            var sprites = Enumerable.Range(1, 3).Select(i => new Sprite { name = $"Blood{i}" }).ToArray();
            var footsteps = new[] { Clip("Footstep1"), Clip("Footstep2") };
            var hits = new List<AudioClip> { Clip("Hit1"), Clip("Hit2") };
            // Musik, Player, Soundefect: the same order as MixerParameters and as the tuple
            // assigned in the main menu.
            Mixers = new[] { new AudioMixer { name = "Musik" }, new AudioMixer { name = "Player" }, new AudioMixer { name = "Soundefect" } };
            Stats = ScriptableObject.CreateInstance<PlayerStatsObject>();
            // These names match the statName of each entry in changes, so every level-up choice
            // has a stat to change.
            Stats.stats = new List<PlayerStatsItem>
            {
                new() { name = "DamageMultiplier", value = 1 }, new() { name = "CrystalBalls", value = 3 },
                new() { name = "CrystalCooldown", value = 2 }, new() { name = "AxeCount", value = 2 },
                new() { name = "AxeCooldown", value = 2 }
            };
            // The last two numbers are the minimum and maximum of each change. For example, Damage
            // adds between 0.1 and 0.5, and both cooldowns get a negative amount between -0.5 and
            // -0.1.
            var changes = new List<StatsChangeItem>
            {
                Change("DamageMultiplier", "Damage", 0.1f, 0.5f), Change("CrystalBalls", "Crystal Balls", 1, 2),
                Change("CrystalCooldown", "Crystal Cooldown", -0.5f, -0.1f), Change("AxeCount", "Axes", 1, 2),
                Change("AxeCooldown", "Axe Cooldown", -0.5f, -0.1f)
            };
            // Each weapon uses its own name as its behaviour. Item therefore makes it a
            // non-instant item whose itemBehaviour is named after it, and PlayerInventory turns
            // that into the type "Items." + name.
            var weapons = new[] { "Axe", "Club", "Crystal", "Wand", "Torch", "Sword" }
                          .ToDictionary(n => n, n => Item(n, n, InstantType.Exp, 0));

            var loadingScreen = Make("LoadingScreen");
            // The loading screen is configured to go on to the Level scene.
            loadingScreen.AddComponent<LoadingScreen>().Set("playScene", "Level");
            var bar = Make("Bar", null, typeof(Slider));
            // Fill sits inside Fill Area inside Bar. Bar is the prefab PlayerUI receives as
            // barPrefab.
            Make("Fill", Make("Fill Area", bar.transform).transform, typeof(Image));
            var buttonPrefab = Make("Button", null, typeof(Button));
            Make("Label", buttonPrefab.transform, typeof(TextMeshProUGUI));
            var blood = Make("Blood", null, typeof(SpriteRenderer));
            blood.AddComponent<Choose_Blood_sprite>().BloodTypes = sprites;

            var enemy = Make("Enemy");
            // Projectile hits only colliders on the Enemies layer, and Skull copies this layer
            // below.
            enemy.layer = LayerMask.NameToLayer("Enemies");
            var graphics = Make("Graphics", enemy.transform, typeof(SpriteRenderer), typeof(Animator)).GetComponent<SpriteRenderer>();
            graphics.material.SetFloat(Shader.PropertyToID("Fade"), 2);
            // The same hits list is given to PlayAudioOnDamage, so both use one set of clips.
            enemy.AddComponent<Enemy>().Set("hitSounds", hits).Set("footstepSounds", footsteps).Set("playFootsteps", true);
            enemy.AddComponent<BlinkOnDamage>().Set("spriteRenderer", graphics);
            enemy.AddComponent<DissolveOnDeath>().Set("spriteRenderer", graphics);
            enemy.AddComponent<PlayAudioOnDamage>().Set("audioClips", hits);
            // A trigger of radius 0.8. Projectile ignores trigger colliders, so the trigger only
            // serves code that reacts to triggers.
            var trigger = enemy.AddComponent<CircleCollider2D>();
            (trigger.isTrigger, trigger.radius) = (true, 0.8f);
            var body = enemy.GetComponent<Rigidbody2D>();
            (body.gravityScale, body.drag) = (0, 5);
            // One blood prefab serves both the enemy and the player.
            enemy.GetComponent<Health>().bloodPrefab = blood;

            var skull = Make("Skull", null, typeof(SkullBahaviour), typeof(Health), typeof(CircleCollider2D));
            skull.layer = enemy.layer;
            // The spawned skull receives the enemy prefab as its only entry.
            skull.GetComponent<SkullBahaviour>().enemies = new[] { enemy };
            var orbit = Make("Orbit", skull.transform).AddComponent<RotateAround>()
                        .Set("offset", new Vector3(1, 0)).Set("speed", 10f).Set("axis", new Vector3(0, 0, 1));
            // target is public and is assigned directly. The Set calls above fill the serialized
            // private fields.
            orbit.target = skull;

            // LoadPrefabs finds prefabs by object name, so these names are the keys the items ask
            // for. AxeThrow is appended to the same list below.
            var prefabs = new[] { "Axe", "Club", "Crystal", "Wand", "Torch" }.Select(n => Make(n, null, typeof(SpriteRenderer))).ToList();
            var axeThrow = Make("AxeThrow", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Projectile));
            var meteor = Make("Meteor", null, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(Projectile));
            // Both projectiles are triggers, so contacts reach Projectile's OnTriggerEnter2D.
            axeThrow.GetComponent<Collider2D>().isTrigger = meteor.GetComponent<Collider2D>().isTrigger = true;
            meteor.GetComponent<Rigidbody2D>().gravityScale = 0;
            prefabs.Add(axeThrow);
            // Meteor goes in the particles list rather than gameObjects, so only GetParticleByKey
            // can find it.
            var particles = new List<GameObject> { Make("Leaf"), Make("Random"), Make("Wood"), meteor };

            Engine.Register("MainMenu", () =>
            {
                // The menu receives the loading screen prefab. The Play and Quit buttons call the
                // menu's methods directly.
                var menu = Make("Menu").AddComponent<MainMenu>().Set("loadingScreen", loadingScreen);
                Button(menu.transform, "Play", menu.PlayGame);
                Button(menu.transform, "Quit", menu.QuitGame);
                var options = Make("Options").AddComponent<changeAudioMixer>();
                (options.Musik, options.Player, options.Soundefect) = (Mixers[0], Mixers[1], Mixers[2]);
                // Each slider spans -80 to 0, as set in Slider. Its handler is bound here with no
                // argument.
                options.M = Slider(options.transform, "Musik", options.SetMusik);
                options.P = Slider(options.transform, "Player", options.SetEfect);
                options.E = Slider(options.transform, "Soundefect", options.SetPlayer);
                Button(options.transform, "Exit", options.OnQuitPressed);
            });

            Engine.Register("PlayerUI", () =>
            {
                var canvas = Make("Canvas");
                canvas.tag = "PlayerUI";
                Make("Bars", canvas.transform);
                var pauseMenu = Make("PauseMenu", canvas.transform);
                // Starts hidden and is handed to hideAndShow as the object it shows.
                pauseMenu.SetActive(false);
                canvas.AddComponent<hideAndShow>().EscShowItem = pauseMenu;

                var levelUp = Make("LevelUpUI");
                var container = Make("Buttons", levelUp.transform);
                // The button container starts inactive, so Show lists no level-up buttons until it
                // is activated.
                container.SetActive(false);
                levelUp.AddComponent<PlayerLevelUpUI>().Set("buttonPrefab", buttonPrefab).Set("buttonContainer", container)
                       .Set("stats", changes).Set("dropableItems", weapons.Values.ToList());

                var player = Make("Player", null, typeof(Health), typeof(PlayerStats), typeof(PlayerUI), typeof(PlayerMovement),
                                  typeof(PlayerActions), typeof(PlayerInventory), typeof(CircleCollider2D));
                player.tag = "Player";
                player.GetComponent<Rigidbody2D>().gravityScale = 0;
                player.GetComponent<Health>().bloodPrefab = blood;
                // The same Stats asset that Host keeps, so Show prints the player's live stat
                // values.
                player.GetComponent<PlayerStats>().Set("statsItem", Stats);
                player.GetComponent<PlayerUI>().Set("barPrefab", bar).Set("healthColor", new Color(1, 0, 0)).Set("xpColor", new Color(0, 0, 1));
                var audio = player.GetComponent<AudioSource>();
                player.GetComponent<PlayerMovement>().Set("footstepSounds", footsteps).Set("audioSource", audio);
                var mainHand = Make("MainHand", player.transform);
                var slashAnchor = Make("SlashAnchor", player.transform);
                Make("Slash", slashAnchor.transform, typeof(SpriteRenderer), typeof(Animator)).SetActive(false);
                player.GetComponent<PlayerInventory>().Set("mainHand", mainHand).Set("slashAnchor", slashAnchor).Set("audioSource", audio);
                // Club is added as the player's first item, so PlayerActions uses it when Use is
                // performed. Its fields are public and assigned directly.
                var club = player.AddComponent<Club>();
                (club.player, club.mainHand, club.slashAnchor, club.audioSource) = (player, mainHand, slashAnchor, audio);

                // LoadPrefabs survives scene loads, and a later copy destroys itself in Awake. A
                // second load of PlayerUI therefore keeps the first instance.
                Make("Prefabs").AddComponent<LoadPrefabs>().Set("gameObjects", prefabs)
                               .Set("audioClips", new List<AudioClip> { Clip("SwordSwing") }).Set("particles", particles);
            });

            Engine.Register("Level", () =>
            {
                var spawner = Make("Spawner").AddComponent<SpawnSkull>().Set("maxItems", 3);
                (spawner.topLeft, spawner.bottomRight, spawner.skull) = (new Vector3(-8, 8), new Vector3(8, -8), skull);
                foreach (var y in new[] { 0, 3 })
                {
                    // Two trees stand at (-3, 0) and (-3, 3), on the Trees layer.
                    Make("Tree", -3, y, typeof(Health), typeof(CircleCollider2D)).layer = LayerMask.NameToLayer("Trees");
                }

                // Two instant Exp pickups worth 50 each, plus one Health pickup worth 20.
                // PlayerInventory applies value times dropCount when one is picked up.
                Ground(Item("Exp", null, InstantType.Exp, 50), 2, 0);
                Ground(Item("Exp", null, InstantType.Exp, 50), 4, 0);
                Ground(Item("Health", null, InstantType.Health, 20), 0, -2);
                var place = 0;
                foreach (var name in new[] { "Axe", "Crystal", "Wand", "Torch", "Sword" })
                {
                    // place is raised before use, so the five weapons lie at y = 2, 4, 6, 8 and 10
                    // along x = 0.
                    Ground(weapons[name], 0, place += 2);
                }
            });

            Engine.Register("GameOver", () => Make("GameOver").AddComponent<Returntomenu>());
        }

        /// <summary>
        /// The parent is set only after construction, and only when one is given.
        /// </summary>
        private static GameObject Make(string name, Transform parent = null, params Type[] components)
        {
            var gameObject = new GameObject(name, components);
            if (parent != null)
            {
                gameObject.transform.SetParent(parent);
            }

            return gameObject;
        }

        /// <summary>
        /// The position is set after construction, in world space, with z left at 0.
        /// </summary>
        private static GameObject Make(string name, float x, float y, params Type[] components)
        {
            var gameObject = Make(name, null, components);
            gameObject.transform.position = new Vector3(x, y);
            return gameObject;
        }

        private static void Ground(ItemDetails item, float x, float y)
        {
            // The object is named after the item, such as "Exp Item".
            var ground = Make(item.name + " Item", x, y, typeof(SpriteRenderer), typeof(GroundItem)).GetComponent<GroundItem>();
            ground.itemDetails = item;
            // spriteRenderer is set through Set, the path the other serialized private fields
            // take.
            ground.Set("spriteRenderer", ground.GetComponent<SpriteRenderer>());
        }

        private static void Button(Transform parent, string name, UnityAction click) =>
            Make(name, parent, typeof(Button)).GetComponent<Button>().onClick.AddListener(click);

        /// <summary>
        /// The new value is discarded, and set runs with no argument, so each handler must read the
        /// slider itself.
        /// </summary>
        private static Slider Slider(Transform parent, string name, UnityAction set)
        {
            var slider = Make(name, parent, typeof(Slider)).GetComponent<Slider>();
            slider.minValue = -80;
            slider.maxValue = 0;
            slider.onValueChanged.AddListener(_ => set());
            return slider;
        }

        private static AudioClip Clip(string name) => new() { name = name };

        private static StatsChangeItem Change(string stat, string text, float min, float max) =>
            new() { statName = stat, buttonText = text, minValue = min, maxValue = max };

        /// <summary>
        /// A null behaviour makes the item instant-use. Otherwise itemBehaviour is a plain Object
        /// carrying only the behaviour's name, which PlayerInventory resolves to a type.
        /// </summary>
        private static ItemDetails Item(string name, string behaviour, InstantType type, int value)
        {
            var item = ScriptableObject.CreateInstance<ItemDetails>();
            item.name = name;
            item.sprite = new Sprite { name = name };
            item.isInstantUse = behaviour == null;
            item.instantType = type;
            item.value = value;
            item.itemBehaviour = behaviour == null ? null : new Object { name = behaviour };
            return item;
        }
    }
}
