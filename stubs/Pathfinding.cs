// Stand-in for the A* Pathfinding Project's AIPath and AIDestinationSetter: no grid and no path
// search; the agent moves straight toward its target.
using UnityEngine;

namespace Pathfinding
{
    public class AIPath : MonoBehaviour
    {
        public bool canMove = true;
        public float maxSpeed = 5;
        public float endReachedDistance = 0.2f;
        internal Vector3? destination;

        /// <summary>Toward the destination at maxSpeed; zero once arrived or with no target.</summary>
        public Vector3 desiredVelocity { get; private set; }

        private void Update()
        {
            var offset = destination.HasValue ? (Vector2) (destination.Value - transform.position) : Vector2.zero;
            desiredVelocity = offset.magnitude > endReachedDistance ? offset.normalized * maxSpeed : Vector2.zero;
            if (canMove)
            {
                transform.position += desiredVelocity * Time.deltaTime;
            }
        }
    }

    public class AIDestinationSetter : MonoBehaviour
    {
        public Transform target;

        private void Update() => GetComponent<AIPath>().destination = target ? target.position : null;
    }
}
