/*
 * Delegate signatures for damage events carrying the amount, and for death events.
 */
using UnityEngine;

public delegate void OnDamageDelegate(float damage);

public delegate void OnDeathDelegate();
