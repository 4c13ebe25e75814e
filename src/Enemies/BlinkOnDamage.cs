/*
 * Flashes the sprite's hit shader flag briefly each time the sibling Health reports damage.
 */
using System.Collections;
using UnityEngine;

namespace Enemies {
[RequireComponent(typeof(Health))]
public class BlinkOnDamage : MonoBehaviour {
    [Header("Sprite Renderer where Hit Shader is located")]
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    private static readonly int Hit = Shader.PropertyToID("hit");

    private Health _health;

    private void Start() {
        _health = GetComponent<Health>();
        // The damage amount is ignored; every hit starts a separate coroutine that keeps the flag
        // set for 0.15 s.
        _health.OnDamage += _ => { StartCoroutine(nameof(DoHitEffect)); };
    }

    private IEnumerator DoHitEffect() {
        spriteRenderer.material.SetInt(Hit, 1);

        yield return new WaitForSeconds(0.15f);

        spriteRenderer.material.SetInt(Hit, 0);
    }
}
}
