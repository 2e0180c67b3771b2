// Stand-in for Unity's NavMesh agent: with no NavMesh, it moves its object straight toward its destination.
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public Vector3 destination;
        public bool isStopped;
        public float speed = 3.5f;
        public bool pathPending => false;
        public float remainingDistance => (destination - transform.position).magnitude;

        void Update()
        {
            if (isStopped) return;
            Vector3 way = destination - transform.position;
            float step = speed * Time.deltaTime;
            transform.position = way.magnitude <= step ? destination : transform.position + way.normalized * step;
        }
    }
}
