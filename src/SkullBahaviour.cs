/*
 * Spawns random enemy prefabs near this object on a random timer, each chasing the Player-tagged
 * object. Spawning stops once turnoff is set or no player exists.
 */
using UnityEngine;
using Random = UnityEngine.Random;
using UnityEngine.Serialization;
using Pathfinding;

public class SkullBahaviour : MonoBehaviour
{
    [FormerlySerializedAs("enemys")] public GameObject[] enemies;

    /// <summary>
    /// The first spawn comes two seconds after start.
    /// </summary>
    private float _timer = 2;

    [HideInInspector]
    public bool turnoff = false;

    private GameObject _player;

    void Start()
    {
        _player = GameObject.FindGameObjectWithTag("Player");
    }

    // Update is called once per frame
    void Update()
    {
        if (_player == null)
            return;

        if (turnoff)
            return;

        _timer -= Time.deltaTime;

        if (_timer > 0)
            return;

        var enemy = Instantiate(enemies[Random.Range(0, enemies.Length)]);
        
        var destinationSetter = enemy.GetComponent<AIDestinationSetter>();
        destinationSetter.target = _player.transform;
        
        Vector3 pos = transform.position;

        // Picks a random point within one unit on x and y.
        enemy.transform.position = new Vector3(
            Random.Range(pos.x - 1, pos.x + 1),
            Random.Range(pos.y - 1, pos.y + 1),
            -2.35f);

        // The integer Range excludes its upper bound, so the next delay is 1 to 4 whole seconds.
        _timer = Random.Range(1, 5);
    }
}
