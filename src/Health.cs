/*
 * Tracks a float health value and notifies listeners on damage and on death. It spawns a blood
 * effect for each hit and destroys the object when health reaches zero or below, if destroyOnDeath
 * is set.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class Health : MonoBehaviour
{
    public float currentHealth = 100f;
    public float maxHealth = 100f;
    public bool destroyOnDeath = true;
    public OnDamageDelegate OnDamage;
    public OnDeathDelegate OnDeath;

    [FormerlySerializedAs("Bloodprefab")] public GameObject bloodPrefab;

    public void TakeDamage(float damage)
    {
        // Listeners see the damage before it is subtracted.
        OnDamage?.Invoke(damage);
        currentHealth -= damage;

        if (currentHealth <= 0)
        {
            Die();
        }
        
        // Blood still spawns on the killing hit, because Destroy only takes effect at the end of
        // the frame.
        if (bloodPrefab == null)
            return;
        
        Vector3 pos = transform.position;
        Instantiate(bloodPrefab, new Vector3(pos.x, pos.y - 0.2f, pos.z), Quaternion.identity);

    }

    public void IncreaseHealth(float amount)
    {
        currentHealth = Mathf.Clamp(currentHealth + amount, 0, maxHealth);
    }

    void Die()
    {
        OnDeath?.Invoke();

        if (destroyOnDeath)
        {
            Destroy(gameObject);
        }
    }
}
