/*
 * Drives a pathfinding enemy that faces its sprite along the path velocity and plays throttled
 * footsteps. While a Player-tagged collider stays inside its trigger, it hits that player's Health
 * on a cooldown. Hits arriving through TakeDamage apply knockback and pause pathing for stopTime
 * seconds. The trigger callbacks set and clear the cached player Health that Update attacks.
 */
using System.Collections;
using System.Collections.Generic;
using Pathfinding;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Enemies {
[RequireComponent(typeof(Health))]
[RequireComponent(typeof(CapsuleCollider2D))]
[RequireComponent(typeof(Rigidbody2D))]
[RequireComponent(typeof(AIPath))]
[RequireComponent(typeof(AIDestinationSetter))]
[RequireComponent(typeof(AudioSource))]
public class Enemy : MonoBehaviour {
    [SerializeField] private List<AudioClip> hitSounds;
    [SerializeField] private AudioClip[] footstepSounds;
    [SerializeField] private bool playFootsteps;

    [SerializeField] private float damage       = 10.0f;
    [SerializeField] private float attackDelay  = 10.0f;
    [SerializeField] private float stopTime     = 0.75f;
    [SerializeField] private float footStepDelay = 0.2f;

    private GameObject     _gfx;
    private SpriteRenderer _spriteRenderer;
    private AIPath         _aiPath;
    private Health         _playerHealth;
    private float          _nextAttackTime;
    private Health         _health;
    private Rigidbody2D    _rigidbody;
    private AudioSource    _audioSource;
    private float          _nextWalkSoundTime;

    private void Awake() {
        _health    = GetComponent<Health>();
        _rigidbody = GetComponent<Rigidbody2D>();
        _aiPath    = GetComponent<AIPath>();
        _audioSource = GetComponent<AudioSource>();
        _health.destroyOnDeath = false;
    }

    /// <summary>
    /// Assumes child index 0 holds the SpriteRenderer that Update flips.
    /// </summary>
    private void Start() {
        // first child is the gameobject
        _gfx           = gameObject.transform.GetChild(0).gameObject;
        _spriteRenderer = _gfx.GetComponent<SpriteRenderer>();
    }

    public void TakeDamage(float dmg, Vector2 force) {
        _health.TakeDamage(dmg);
        _rigidbody.AddForce(force, ForceMode2D.Impulse);
        _aiPath.canMove = false;
        // The int overload of Random.Range excludes the upper bound, so any index it returns is
        // valid; hitSounds needs at least one clip.
        _audioSource.PlayOneShot(hitSounds[Random.Range(0,hitSounds.Count)]);
        // Pathing resumes stopTime seconds later, and each hit starts its own timer.
        StartCoroutine(nameof(StartMoving));
    }

    private IEnumerator StartMoving() {
        yield return new WaitForSeconds(stopTime);
        _aiPath.canMove = true;
    }

    private void Update() {
        DoWalkSound();
        // The ±0.01 dead zone keeps the last facing while the agent is nearly still.
        if (_aiPath.desiredVelocity.x >= 0.01) {
            _spriteRenderer.flipX = false;
        } else if (_aiPath.desiredVelocity.x <= -0.01) {
            _spriteRenderer.flipX = true;
        }

        // Skips attacking when no player is in range, while knocked back, or during cooldown; with
        // attackDelay 10 and an attack at Time 3, the next comes no sooner than 13.
        if (!_playerHealth || !_aiPath.canMove || (_playerHealth && Time.time < _nextAttackTime)) {
            return;
        }

        _nextAttackTime = Time.time + attackDelay;
        _playerHealth.TakeDamage(damage);
    }

    private void DoWalkSound() {
        // A step needs active pathing, nonzero desired velocity, an elapsed footStepDelay and
        // playFootsteps set.
        if (!_aiPath.canMove ||
            _aiPath.desiredVelocity == Vector3.zero ||
            Time.time <= _nextWalkSoundTime ||
            !playFootsteps) {
            return;
        }

        _nextWalkSoundTime = Time.time + footStepDelay;
        _audioSource.PlayOneShot(footstepSounds[Random.Range(0, footstepSounds.Length)]);
    }

    private void OnTriggerEnter2D(Collider2D col) {
        if (!col.CompareTag("Player")) {
            return;
        }

        _playerHealth = col.GetComponent<Health>();
    }

    private void OnTriggerExit2D(Collider2D col) {
        if (!col.CompareTag("Player")) {
            return;
        }

        _playerHealth = null;
    }
}
}
