// Stand-in for the Unity engine's player loop: the host registers scenes and runs frames of one fixed
// length; messages are found by name, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly Dictionary<string, Action> builders = new();
        internal static readonly List<Scene> loaded = new();
        internal static readonly List<(string name, LoadSceneMode mode)> pending = new();
        internal static readonly List<GameObject> destroyQueue = new();
        internal static readonly List<Coroutine> coroutines = new();
        internal static readonly Scene dontDestroyOnLoad = new() { name = "DontDestroyOnLoad", isLoaded = true };
        internal static Scene active;
        internal static Scene building;
        private static readonly FrameContext Context = new();
        private static readonly Dictionary<(Type, string, int), MethodInfo> Methods = new();
        private static float _fixedTime;

        /// <summary>Registers the builder of a scene, as the engine reads its build's scene list.</summary>
        public static void Register(string sceneName, Action builder) => builders[sceneName] = builder;

        public static IEnumerable<Scene> Scenes => loaded.Append(dontDestroyOnLoad);

        /// <summary>Drops every scene, object and queued work, and starts the clock again.</summary>
        public static void Reset()
        {
            foreach (var gameObject in Objects().ToList())
            {
                gameObject.destroyed = true;
                gameObject.components.ForEach(c => c.destroyed = true);
            }

            builders.Clear();
            loaded.Clear();
            pending.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            Context.queue.Clear();
            Physics2D.overlaps.Clear();
            Keyboard.Reset();
            SceneManager.Reset();
            Application.Reset();
            dontDestroyOnLoad.roots.Clear();
            active = null;
            Time.time = 0;
            Time.timeScale = 1;
            _fixedTime = 0;
            SynchronizationContext.SetSynchronizationContext(Context);
        }

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            // Every frame lasts Time.frameLength times timeScale, unlike Unity, where deltaTime
            // follows the real time the last frame took.
            Time.deltaTime = Time.frameLength * Time.timeScale;
            Time.time += Time.deltaTime;
            StartPending();
            foreach (var load in pending.ToList())
            {
                pending.Remove(load);
                Load(load.name, load.mode);
            }

            StartPending();
            for (_fixedTime += Time.deltaTime; _fixedTime >= Time.fixedDeltaTime - 1e-6f; _fixedTime -= Time.fixedDeltaTime)
            {
                Broadcast("FixedUpdate");
                Physics2D.Step();
            }

            // Only FixedUpdate and Update are broadcast. Unlike Unity, this stub never sends
            // LateUpdate.
            Broadcast("Update");
            foreach (var coroutine in coroutines.ToList())
            {
                coroutine.Resume();
            }

            Context.Run();
            while (destroyQueue.Count > 0)
            {
                var gameObject = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                DestroyNow(gameObject);
            }
        }

        internal static IEnumerable<GameObject> Objects() => Scenes.SelectMany(s => s.roots.ToList()).SelectMany(Hierarchy);

        internal static IEnumerable<GameObject> Hierarchy(GameObject root) =>
            root.transform.children.ToList().SelectMany(c => Hierarchy(c.gameObject)).Prepend(root);

        internal static List<Component> Live() =>
            Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.ToList())
                     .Where(c => c is not Behaviour b || b.enabled).ToList();

        private static void StartPending()
        {
            foreach (var component in Live().Where(c => !c.started))
            {
                component.started = true;
                Send(component, "Start");
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var component in Live().Where(c => c.started && !c.destroyed))
            {
                Send(component, message);
            }
        }

        /// <summary>Awake once, then OnEnable, for every active part of a live hierarchy.</summary>
        internal static void Activate(GameObject root)
        {
            if (!root.Live)
            {
                return;
            }

            foreach (var component in Hierarchy(root).Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
            {
                Wake(component);
            }
        }

        internal static void Wake(Component component)
        {
            if (!component.awoken)
            {
                component.awoken = true;
                Send(component, "Awake");
            }

            if (component is not Behaviour b || b.enabled)
            {
                Send(component, "OnEnable");
            }
        }

        internal static void DestroyNow(GameObject root)
        {
            if (root.destroyed)
            {
                return;
            }

            var live = root.Live;
            foreach (var gameObject in Hierarchy(root).ToList())
            {
                foreach (var component in gameObject.components.ToList())
                {
                    if (live && gameObject.activeInHierarchy)
                    {
                        Send(component, "OnDisable");
                    }

                    if (component.awoken)
                    {
                        Send(component, "OnDestroy");
                    }

                    component.destroyed = true;
                }

                gameObject.destroyed = true;
            }

            root.transform.parent?.children.Remove(root.transform);
            root.scene?.roots.Remove(root);
        }

        private static void Load(string sceneName, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(sceneName, out var builder))
            {
                Debug.Log($"Scene '{sceneName}' couldn't be loaded: it is not in the build.");
                return;
            }

            if (mode == LoadSceneMode.Single)
            {
                loaded.ToList().ForEach(Unload);
            }

            var scene = new Scene { name = sceneName };
            loaded.Add(scene);
            active = mode == LoadSceneMode.Single || active == null ? scene : active;
            building = scene;
            builder();
            building = null;
            scene.isLoaded = true;
            scene.roots.ToList().ForEach(Activate);
            SceneManager.RaiseLoaded(scene, mode);
        }

        internal static void Unload(Scene scene)
        {
            scene.roots.ToList().ForEach(DestroyNow);
            loaded.Remove(scene);
            scene.isLoaded = false;
            active = active == scene ? loaded.FirstOrDefault() : active;
            SceneManager.RaiseUnloaded(scene);
        }

        internal static MethodInfo Method(Type type, string name, int parameters)
        {
            if (!Methods.TryGetValue((type, name, parameters), out var found))
            {
                Methods[(type, name, parameters)] = found = Find(type, name, parameters);
            }

            return found;
        }

        private static MethodInfo Find(Type type, string name, int parameters)
        {
            for (; type != null; type = type.BaseType)
            {
                var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                             BindingFlags.DeclaredOnly)
                                 .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameters);
                if (method != null)
                {
                    return method;
                }
            }

            return null;
        }

        internal static void Send(Component component, string message, object argument = null)
        {
            var method = Method(component.GetType(), message, argument == null ? 0 : 1);
            if (method != null)
            {
                Guard(() => method.Invoke(component, argument == null ? null : new[] { argument }));
            }
        }

        /// <summary>An exception is logged and the frame goes on, as in the engine.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException { InnerException: { } inner } ? inner : e);
            }
        }

        internal class Coroutine
        {
            private readonly MonoBehaviour _owner;
            private readonly IEnumerator _routine;
            private float _resumeAt;

            public Coroutine(MonoBehaviour owner, IEnumerator routine)
            {
                _owner = owner;
                _routine = routine;
                Resume();
            }

            public void Resume()
            {
                if (!_owner || !_owner.gameObject.activeInHierarchy)
                {
                    coroutines.Remove(this);
                    return;
                }

                if (Time.time < _resumeAt)
                {
                    return;
                }

                var running = false;
                Guard(() => running = _routine.MoveNext());
                if (!running)
                {
                    coroutines.Remove(this);
                    return;
                }

                _resumeAt = Time.time + (_routine.Current is WaitForSeconds wait ? wait.seconds : 0);
            }
        }

        /// <summary>Continuations of awaits resume on a later frame, never on another thread.</summary>
        private class FrameContext : SynchronizationContext
        {
            internal readonly Queue<(SendOrPostCallback callback, object state)> queue = new();

            public override void Post(SendOrPostCallback d, object state)
            {
                lock (queue)
                {
                    queue.Enqueue((d, state));
                }
            }

            public void Run()
            {
                for (var count = queue.Count; count > 0; count--)
                {
                    var (callback, state) = queue.Dequeue();
                    Guard(() => callback(state));
                }
            }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }
}
