/*
 * Plays a random clip from audioClips each time the sibling Health reports damage, falling back to
 * this object's AudioSource when none is assigned.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Enemies {
[RequireComponent(typeof(AudioSource))]
public class PlayAudioOnDamage : MonoBehaviour {
    [SerializeField] private List<AudioClip> audioClips;

    private Health _health;

    [Header("Will try to assign it myself")]
    [SerializeField] private AudioSource audioSource;

    private void Start() {
        _health = GetComponent<Health>();

        if (audioSource == null) {
            audioSource = GetComponent<AudioSource>();
        }

        _health.OnDamage += _ => OnDamage();
    }

    /// <summary>
    /// The int Random.Range excludes Count, so audioClips must be nonempty.
    /// </summary>
    private void OnDamage() => audioSource.PlayOneShot(audioClips[Random.Range(0, audioClips.Count)]);
}
}
