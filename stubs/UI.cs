// Stand-in for the Unity engine's UI, events and scene management, and for TextMeshPro's UI text:
// what the scripts and the host call.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<in T0>(T0 arg0);

    public delegate void UnityAction<in T0, in T1>(T0 arg0, T1 arg1);

    public class UnityEvent
    {
        private readonly List<UnityAction> _listeners = new();

        public void AddListener(UnityAction call) => _listeners.Add(call);

        public void Invoke() => Array.ForEach(_listeners.ToArray(), l => Engine.Guard(() => l()));
    }

    public class UnityEvent<T0>
    {
        private readonly List<UnityAction<T0>> _listeners = new();

        public void AddListener(UnityAction<T0> call) => _listeners.Add(call);

        public void Invoke(T0 arg0) => Array.ForEach(_listeners.ToArray(), l => Engine.Guard(() => l(arg0)));
    }
}

namespace UnityEngine.UI
{
    using Events;

    public class Slider : Behaviour
    {
        public float minValue;
        public float maxValue = 1;
        public readonly UnityEvent<float> onValueChanged = new();
        private float _value;

        public float value
        {
            get => _value;
            set
            {
                var clamped = Mathf.Clamp(value, minValue, maxValue);
                if (clamped != _value)
                {
                    _value = clamped;
                    onValueChanged.Invoke(clamped);
                }
            }
        }
    }

    public class Image : Behaviour
    {
        public Color color;
    }

    public class Button : Behaviour
    {
        public readonly UnityEvent onClick = new();
    }
}

namespace UnityEngine.SceneManagement
{
    using Events;

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public class Scene
    {
        internal readonly List<GameObject> roots = new();
        internal bool isLoaded;

        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects() => roots.ToArray();
    }

    /// <summary>
    /// An empty class in this stub, so a load or unload can be neither polled nor awaited; Unity's
    /// AsyncOperation exposes isDone, progress and a completed event.
    /// </summary>
    public class AsyncOperation
    {
    }

    /// <summary>A load completes in a later frame, before that frame's Update.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.pending.Add((sceneName, mode));
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var scene = Engine.loaded.Find(s => s.name == sceneName);
            if (scene == null)
            {
                return null;
            }

            Engine.Unload(scene);
            return new AsyncOperation();
        }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode) =>
            Array.ForEach(sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>(),
                          d => Engine.Guard(() => ((UnityAction<Scene, LoadSceneMode>) d)(scene, mode)));

        internal static void RaiseUnloaded(Scene scene) =>
            Array.ForEach(sceneUnloaded?.GetInvocationList() ?? Array.Empty<Delegate>(),
                          d => Engine.Guard(() => ((UnityAction<Scene>) d)(scene)));

        internal static void Reset()
        {
            sceneLoaded = null;
            sceneUnloaded = null;
        }
    }
}

namespace TMPro
{
    // Stand-in for TextMeshPro's UI text.
    public class TextMeshProUGUI : UnityEngine.Behaviour
    {
        public string text;
    }
}
