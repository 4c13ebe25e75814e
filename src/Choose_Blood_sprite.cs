using UnityEngine;

public class Choose_Blood_sprite : MonoBehaviour
{
    public Sprite[] BloodTypes;
    int rand;
    
    private void Start()
    {
        // The int overload excludes the upper bound, so every index is valid; an empty array
        // throws.
        rand = Random.Range(0, BloodTypes.Length); //Choose a random sprite // Vælger random billede
        GetComponent<SpriteRenderer>().sprite = BloodTypes[rand];
    }
}
