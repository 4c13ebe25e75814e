/*
 * Base for weapon items. SpawnWeapon instantiates a keyed prefab in the main hand and caches the
 * slash effect, player movement and animator that the other helpers rely on, so it must run before
 * them. Subclasses implement Use by combining ReactToDirection, AttackSurroundings and
 * AwaitAnimationUntilFinished. Destroying the item also destroys the spawned weapon.
 */
using System;
using System.Threading.Tasks;
using Enemies;
using Player;
using UnityEngine;

namespace Inventory {
public abstract class WeaponItem : AItem {
    public GameObject slashEffect;
    public GameObject itemHolder;

    public Animator playerAnimator;
    public Animator slashAnimator;
    public SpriteRenderer splashSprite;

    public PlayerMovement movement;
    private float _currentAttackRange = 4.0f;

    protected static readonly int Attack = Animator.StringToHash("attack");

    public abstract override void Use();

    protected void SpawnWeapon(string prefabName) {
        Debug.Log("WeaponItem: Start");

        var prefab = LoadPrefabs.Instance.GetGameObjectByKey(prefabName);

        // An unknown key leaves nothing spawned or cached.
        if (prefab == null) {
            return;
        }

        itemHolder = Instantiate(prefab, mainHand.transform);

        // get the effect outside the shooting point of the sword
        if (slashAnchor.transform.childCount > 0) {
            slashEffect = slashAnchor.transform.GetChild(0).gameObject;
            splashSprite = slashEffect.GetComponent<SpriteRenderer>();
            slashAnimator = slashEffect.GetComponent<Animator>();
        }

        movement = player.GetComponent<PlayerMovement>();
        playerAnimator = player.GetComponent<Animator>();
    }

    public virtual void OnDestroy() {
        Destroy(itemHolder);
    }

    protected void SetSlashEffectState(bool active) => slashEffect.SetActive(active);

    protected async Task AwaitAnimationUntilFinished(Animator animator) {
        if (animator == null) {
            return;
        }

        // Polls once per Task.Yield until layer 0's normalized time reaches 1, which is the end of
        // the first play of the current state.
        while (IsAnimationPlaying(animator)) {
            await Task.Yield();
        }
    }

    protected void AttackSurroundings(float dmg, float force, Vector2 origin, float radius = 4.0f) {
        _currentAttackRange = radius;

        Vector2 vectorFromLookingDirection = movement.GetVectorFromLookingDirection();
        // The circle is centred one looking-direction vector past origin: origin (0,0), looking
        // (1,0) and radius 4 give a circle at (1,0), checked only on the Enemies layer.
        Collider2D[] cols = Physics2D.OverlapCircleAll(origin + vectorFromLookingDirection, radius,
                                                       LayerMask.GetMask("Enemies"));
        // make damage depending on the character direction
        foreach (var col in cols) {
            // Trigger colliders are skipped, so only solid colliders take damage.
            if (col.isTrigger) {
                continue;
            }

            var enemy = col.GetComponent<Enemy>();
            var health = col.GetComponent<Health>();

            // Enemy targets also get knockback along the looking direction scaled by force;
            // objects that have only Health take plain damage.
            if (enemy != null) {
                enemy.TakeDamage(dmg, vectorFromLookingDirection * force);
            }

            if (health != null && enemy == null) {
                health.TakeDamage(dmg);
            }
        }
    }

    protected void ReactToDirection(Action down, Action up, Action right, Action left) {
        // Exactly one callback runs for each of the four directions, and any other value runs
        // none.
        Direction playerDirection = movement.GetPlayerDirection();

        if (playerDirection == Direction.Down) {
            down();
        }

        else if (playerDirection == Direction.Up) {
            up();
        }

        else if (playerDirection == Direction.Right) {
            right();
        }

        else if (playerDirection == Direction.Left) {
            left();
        }
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        // Shows the radius of the most recent attack around this object's position.
        Gizmos.DrawSphere(transform.position, _currentAttackRange);
    }

    protected bool IsAnimationPlaying(Animator animator) => animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1;
}
}
