/*
 * Club weapon whose Use deals damage, scaled by the DamageMultiplier stat, to nearby targets and
 * plays a slash effect that depends on facing, with a swing sound. Start must run first, because
 * it spawns the weapon and loads the swing clip that Use plays. Use then waits for the slash
 * animation to end before hiding the effect.
 */
using UnityEngine;
using Inventory;
using Player;

namespace Items
{
    public class Club : WeaponItem
    {
        private AudioClip _swingSound;

        private void Start()
        {
            SpawnWeapon("Club");
            _swingSound = LoadPrefabs.Instance.GetAudioByKey("SwordSwing");
        }

        public override async void Use()
        {
            // Damage is a base of 20 times the multiplier, so 1.5 gives 30. A missing stat makes
            // GetStatByName return 0, so damage becomes 0.
            var dmg = 20f * PlayerStats.Instance.GetStatByName("DamageMultiplier");
            AttackSurroundings(dmg, 0.1f, gameObject.transform.position, 1f);
            SetSlashEffectState(true);
            // One action per facing sets the slash anchor's position and rotation and the sprite
            // flips. Unlike the axe, no weapon sprite is flipped here.
            ReactToDirection(() =>
                {
                    slashAnchor.transform.localPosition = new Vector3(0.1f, -0.81f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    splashSprite.flipX = true;
                    splashSprite.flipY = true;
                },
                () =>
                {
                    slashAnchor.transform.localPosition = new Vector3(0.11f, 1.04f, 0);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 0);
                    splashSprite.flipX = false;
                    splashSprite.flipY = false;
                },
                () =>
                {
                    slashAnchor.transform.localPosition = new Vector3(1.03f, 0f);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 90);
                    splashSprite.flipY = true;
                    splashSprite.flipX = false;
                },
                () =>
                {
                    slashAnchor.transform.localPosition = new Vector3(-1f, 0f);
                    slashAnchor.transform.localRotation = Quaternion.Euler(0, 0, 90);
                    splashSprite.flipY = false;
                    splashSprite.flipX = false;
                });
            if (!IsAnimationPlaying(slashAnimator))
            {
                slashAnimator.Play("SwordSlash");
            }
            audioSource.PlayOneShot(_swingSound);
            playerAnimator.SetTrigger(Attack);
            await AwaitAnimationUntilFinished(slashAnimator);
            SetSlashEffectState(false);
        }
    }
}
