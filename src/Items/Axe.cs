/*
 * Axe weapon whose Use hits nearby targets, damages tree colliders in front of the player, and
 * plays a slash effect that depends on facing. Start spawns the weapon and caches the axe sprite
 * and swing sound that Use needs, so Use must not run before Start. Use places the slash anchor
 * for the current facing and plays the slash and the sound. It then waits for the slash animation
 * to finish before hiding the effect.
 */
using UnityEngine;
using Inventory;

namespace Items
{
    public class Axe : WeaponItem
    {
        private AudioClip _swingSound;
        private SpriteRenderer _axeSprite;

        private void Start()
        {
            SpawnWeapon("Axe");
            _axeSprite = itemHolder.GetComponent<SpriteRenderer>();
            _swingSound = LoadPrefabs.Instance.GetAudioByKey("SwordSwing");
        }

        /// <summary>
        /// This method is async void, so callers are not told when the swing ends. The effect is
        /// switched off only after the awaited slash animation completes.
        /// </summary>
        public override async void Use()
        {
            AttackSurroundings(1, 1, gameObject.transform.position, 1.1f);
            FallTrees(15, 1, gameObject.transform.position, 1.1f);
            SetSlashEffectState(true);
            // Each of the four actions handles one facing, placing the slash anchor and flipping
            // the slash sprite to match. Only one of them flips the axe sprite horizontally.
            ReactToDirection(() =>
                {
                    slashAnchor.transform.localPosition = new Vector3(0.1f, -0.81f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    splashSprite.flipX = true;
                    splashSprite.flipY = true;
                    _axeSprite.flipX = false;
                },
                () =>
                {
                    slashAnchor.transform.localPosition = new Vector3(0.11f, 1.04f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    splashSprite.flipX = false;
                    splashSprite.flipY = false;
                    _axeSprite.flipX = false;
                },
                () =>
                {
                    slashAnchor.transform.localPosition = new Vector3(1.03f, 0f);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 90);
                    splashSprite.flipY = true;
                    splashSprite.flipX = false;
                    _axeSprite.flipX = true;
                },
                () =>
                {
                    slashAnchor.transform.localPosition = new Vector3(-1f, 0f);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 90);
                    splashSprite.flipY = false;
                    splashSprite.flipX = false;
                    _axeSprite.flipX = false;
                });
            // The animation starts only when it is not already playing, so a quick repeat use does
            // not restart it mid-swing.
            if (!IsAnimationPlaying(slashAnimator))
            {
                slashAnimator.Play("SwordSlash");
            }
            audioSource.PlayOneShot(_swingSound);
            playerAnimator.SetTrigger(Attack);
            await AwaitAnimationUntilFinished(slashAnimator);
            SetSlashEffectState(false);
        }

        /// <summary>
        /// The search circle is centred one looking-direction vector ahead of origin and checks
        /// only the Trees layer. Trigger colliders and colliders without Health are skipped. Each
        /// remaining tree gets three particle effects parented to it and then takes dmg.
        /// </summary>
        private void FallTrees(float dmg, float force, Vector2 origin, float radius = 4f)
        {
            var lookingDir = movement.GetVectorFromLookingDirection();
            var hitColliders = Physics2D.OverlapCircleAll(origin + lookingDir, radius,
                LayerMask.GetMask("Trees"));
            foreach (var hitCollider in hitColliders)
            {
                if (hitCollider.isTrigger)
                {
                    continue;
                }

                var treeHealth = hitCollider.GetComponent<Health>();
                if (treeHealth == null)
                {
                    continue;
                }

                Instantiate(LoadPrefabs.Instance.GetParticleByKey("Leaf"), hitCollider.transform);
                Instantiate(LoadPrefabs.Instance.GetParticleByKey("Random"), hitCollider.transform);
                Instantiate(LoadPrefabs.Instance.GetParticleByKey("Wood"), hitCollider.transform);
                treeHealth.TakeDamage(dmg);
            }
        }
    }
}
