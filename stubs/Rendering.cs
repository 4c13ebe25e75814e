// Stand-in for the Unity engine's rendering, animation and sound: devices that are not rebuilt. Sprites,
// materials and clips are plain objects holding their values; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material
    {
        private readonly Dictionary<int, float> _values = new();

        public Material()
        {
        }

        public Material(Material source) => _values = new Dictionary<int, float>(source._values);

        public void SetFloat(int nameID, float value) => _values[nameID] = value;

        public void SetInt(int nameID, int value) => _values[nameID] = value;

        public float GetFloat(int nameID) => _values.GetValueOrDefault(nameID);
    }

    public static class Shader
    {
        public static int PropertyToID(string name) => Ids.Of(name);
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX;
        public bool flipY;
        public Material material = new();
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public class Animator : Behaviour
    {
        /// <summary>The length in seconds of every state.</summary>
        public float stateLength = 0.3f;

        private readonly Dictionary<int, float> _parameters = new();
        private float _stateStart;

        public static int StringToHash(string name) => Ids.Of(name);

        public void SetFloat(int id, float value) => _parameters[id] = value;

        public float GetFloat(int id) => _parameters.GetValueOrDefault(id);

        public void SetTrigger(int id) => _parameters[id] = 1;

        /// <summary>Restarts from the state's beginning, as each activation does.</summary>
        public void Play(string stateName) => _stateStart = Time.time;

        private void OnEnable() => _stateStart = Time.time;

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) =>
            new() { normalizedTime = (Time.time - _stateStart) / stateLength };
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }

    public class AudioClip : Object
    {
    }

    internal static class Ids
    {
        private static readonly Dictionary<string, int> Known = new();

        public static int Of(string name) => Known.TryGetValue(name, out var id) ? id : Known[name] = Known.Count + 1;
    }

    public class AudioSource : Behaviour
    {
        /// <summary>The clips played so far, the last one last.</summary>
        public readonly List<AudioClip> played = new();

        public void PlayOneShot(AudioClip clip) => played.Add(clip);
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _parameters = new();

        public bool SetFloat(string name, float value)
        {
            _parameters[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
    }
}
