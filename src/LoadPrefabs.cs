using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton holding the assets that the items load by key; an asset's key is its name, and a key
/// with no asset gives null.
/// </summary>
public class LoadPrefabs : MonoBehaviour
{
    public static LoadPrefabs Instance;
    [SerializeField] private List<GameObject> gameObjects = new List<GameObject>();
    [SerializeField] private List<AudioClip> audioClips = new List<AudioClip>();
    [SerializeField] private List<GameObject> particles = new List<GameObject>();

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(this);
    }

    public GameObject GetGameObjectByKey(string key)
    {
        return gameObjects.Find(x => x.name == key);
    }

    public AudioClip GetAudioByKey(string key)
    {
        return audioClips.Find(x => x.name == key);
    }

    public GameObject GetParticleByKey(string key)
    {
        return particles.Find(x => x.name == key);
    }
}
