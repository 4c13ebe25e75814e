/*
 * Each frame places this object at target plus offset, rotated about axis by -10·speed·Time.time
 * degrees.
 */
using UnityEngine;

namespace Enemies {
public class RotateAround : MonoBehaviour {
    public GameObject target;

    [SerializeField] private Vector3 offset;
    [SerializeField] private float speed;
    [SerializeField] private Vector3 axis;

    private void Update() {
        transform.position = target.transform.position + Quaternion.AngleAxis(Time.time * speed * -10.0f, axis) * offset;
    }
}
}
