/*
 * Spawns skull copies at random points inside a rectangle, waiting a random interval between
 * minSpawnTime and maxSpawnTime and keeping at most maxItems alive. Destroyed skulls are pruned
 * from the list every nullCheckDelay seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace Enemies {
public class SpawnSkull : MonoBehaviour {
    [SerializeField] private float minSpawnTime = 5.0f;
    [SerializeField] private float maxSpawnTime = 10.0f;
    [FormerlySerializedAs("tobleft")] public Vector3 topLeft;
    [FormerlySerializedAs("buttomright")] public Vector3 bottomRight;
    [FormerlySerializedAs("Skull")] public GameObject skull;

    private readonly List<GameObject> _items = new();

    [SerializeField] private int maxItems;

    [SerializeField] private float nullCheckDelay = 0.4f;
    /// <summary>
    /// The first spawn comes after 2 seconds.
    /// </summary>
    private                  float _timer         = 2.0f;
    private                  float _nextNullCheck;

    private void Update() {
        _timer -= Time.deltaTime;

        if (Time.time > _nextNullCheck) {
            CheckForNulls();
        }

        if (_timer > 0.0f) {
            return;
        }

        if (_items.Count >= maxItems) {
            return;
        }

        // topLeft has the larger y, so y runs from bottomRight.y upward; z is fixed at 1.
        var randomPos = new Vector3(Random.Range(topLeft.x, bottomRight.x),
                                    Random.Range(bottomRight.y, topLeft.y), 1.0f);
        var newSkull = Instantiate(skull, randomPos, Quaternion.identity);
        _items.Add(newSkull);

        _timer = Random.Range(minSpawnTime, maxSpawnTime);
    }

    private void CheckForNulls() {
        _nextNullCheck = Time.time + nullCheckDelay;

        for (var i = _items.Count - 1; i >= 0; i--) {
            // Destroyed Unity objects compare equal to null, and iterating backwards keeps
            // RemoveAt from skipping entries.
            if (_items[i] == null) {
                _items.RemoveAt(i);
            }
        }
    }
}
}
