/*
 * Once Health drops to zero, stops the enemy's pathing, physics and animation, and fades the
 * sprite's dissolve shader value toward zero each frame. The object is destroyed when that value
 * falls to the falloff threshold.
 */
using Pathfinding;
using UnityEngine;

namespace Enemies {
public class DissolveOnDeath : MonoBehaviour {
    private Health _health;

    private static readonly int DissolveFade = Shader.PropertyToID("Fade");
    [SerializeField] private float dissolveSpeed = 5.0f;
    [SerializeField] private float destroyFalloff = 1.0f;

    [SerializeField] private SpriteRenderer spriteRenderer;

    private AIPath         _aiPath;
    private Rigidbody2D    _rigidbody2D;
    private Animator       _animator;

    private void Awake() {
        _health       = GetComponent<Health>();
        _aiPath       = GetComponent<AIPath>();
        _rigidbody2D  = GetComponent<Rigidbody2D>();
        _animator     = spriteRenderer.GetComponent<Animator>();
        _health.destroyOnDeath = false;
    }

    private void Update() {
        if (_health.currentHealth > 0) {
            return;
        }

        DissolveEnemy();
    }

    private void DissolveEnemy() {
        if (_aiPath != null) {
            _aiPath.canMove = false;
        }

        if (_rigidbody2D != null) {
            _rigidbody2D.simulated = false;
        }

        if (_animator != null) {
            _animator.enabled = false;
        }

        var fadeValue = spriteRenderer.material.GetFloat(DissolveFade);

        // This compares the value read before this frame's Lerp, so one last fade step is still
        // written after Destroy is called.
        if (fadeValue <= destroyFalloff) {
            Destroy(gameObject);
        }

        // Moves a fraction deltaTime*dissolveSpeed of the way to zero: with fade 3, deltaTime 0.02
        // and speed 5, t is 0.1 and fade becomes 2.7.
        var fade = Mathf.Lerp(fadeValue, 0.0f, Time.deltaTime * dissolveSpeed);

        spriteRenderer.material.SetFloat(DissolveFade, fade);
    }
}
}
