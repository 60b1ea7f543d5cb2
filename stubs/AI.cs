// Stand-in for Unity's navigation: the point itself is on the mesh, and an agent walks straight to its destination.
namespace UnityEngine.AI
{
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// maxDistance and areaMask are ignored here; Unity's SamplePosition returns false when no
        /// NavMesh point lies within maxDistance of the source.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }

    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        public bool isStopped;
        public bool updateRotation = true;
        public bool updateUpAxis = true;
        Vector3? destination;

        public Vector3 velocity { get; private set; }

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        void FixedUpdate()
        {
            Vector3 way = (destination ?? transform.position) - transform.position;
            float distance = way.magnitude - stoppingDistance;
            velocity = isStopped || distance <= 0f ? Vector3.zero : way.normalized * speed;
            if (velocity == Vector3.zero) return;
            transform.position += velocity * Mathf.Min(Time.deltaTime, distance / speed);
            if (updateRotation) transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0f, way.z), Vector3.up);
        }
    }
}
