// Stand-in for UnityEngine.AI.NavMeshAgent: no navigation mesh; each frame the agent moves its
// object straight toward the destination at its speed (scaled time), facing where it goes.
namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour, IFrameWork
    {
        public float speed = 3.5f;
        public bool isStopped;
        Vector3 destination;
        bool hasPath;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasPath = true;
            return true;
        }

        void IFrameWork.FrameWork()
        {
            if (!hasPath || isStopped)
            {
                return;
            }
            Vector3 from = transform.position;
            Vector3 to = Vector3.MoveTowards(from, destination, speed * Time.deltaTime);
            Vector3 flat = new Vector3(to.x - from.x, 0f, to.z - from.z);
            if (flat.magnitude > 1e-5f)
            {
                transform.rotation = Quaternion.LookRotation(flat);
            }
            transform.position = to;
            if (to == destination)
            {
                hasPath = false;
            }
        }
    }
}
