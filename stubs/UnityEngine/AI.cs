// Stand-in for the Unity engine's navigation components, written for this project from how its scripts
// call them; not Unity's code. There is no navmesh: an agent walks straight toward its destination.
using System;
using System.Linq;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        bool hasDestination;
        Vector3 target;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool isStopped { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool updateUpAxis { get; set; } = true;
        public Vector3 velocity { get; set; }

        public Vector3 destination
        {
            get => hasDestination ? target : transform.position;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = target;
            hasDestination = true;
            return true;
        }

        /// <summary>Each running agent moves straight toward its destination (in x and y) until within stoppingDistance.</summary>
        internal static void StepAll(float dt)
        {
            foreach (NavMeshAgent agent in Engine.Live<NavMeshAgent>().ToList())
            {
                if (agent.destroyed || !agent.enabled || !agent.gameObject.Live || agent.isStopped || !agent.hasDestination) continue;
                Transform t = agent.transform;
                Vector3 p = t.position;
                float dx = agent.target.x - p.x, dy = agent.target.y - p.y;
                float distance = (float)Math.Sqrt(dx * dx + dy * dy);
                float step = Math.Min(agent.speed * dt, distance - agent.stoppingDistance);
                if (step <= 0 || distance <= 0 || dt <= 0)
                {
                    agent.velocity = Vector3.zero;
                    continue;
                }
                t.position = new Vector3(p.x + dx / distance * step, p.y + dy / distance * step, p.z);
                agent.velocity = new Vector3(dx / distance * step / dt, dy / distance * step / dt, 0);
            }
        }
    }

    public class NavMeshObstacle : Behaviour { }
}
