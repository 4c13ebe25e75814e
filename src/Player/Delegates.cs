/*
 * Signatures for level-up and experience-gain events, each carrying a long value.
 */
using UnityEngine;

namespace Player {
public delegate void OnLevelUpDelegate(long   level);
public delegate void OnXpGainedDelegate(long xp);
}
