// Engine stand-in: navigation (NavMeshAgent walking straight to its destination each frame, NavMeshSurface whose bake does nothing).
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 m_Destination;
        bool m_HasPath;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }

        public Vector3 destination
        {
            get { return m_HasPath ? m_Destination : transform.position; }
            set { SetDestination(value); }
        }
        // Paths are worked out at once, so none is ever pending.
        public bool pathPending { get { return false; } }
        public float remainingDistance { get { return m_HasPath ? Vector3.Distance(transform.position, m_Destination) : 0f; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) { Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh."); return false; }
            m_Destination = target;
            m_HasPath = true;
            if (!s_Walking.Contains(this)) s_Walking.Add(this);
            return true;
        }

        // One frame of walking: straight at the destination at speed, the path done on arrival.
        internal void Tick(float dt)
        {
            if (!m_HasPath) return;
            if (!isActiveAndEnabled || isStopped || dt <= 0f) return;
            Vector3 pos = transform.position;
            Vector3 to = m_Destination - pos;
            float dist = to.magnitude;
            if (dist <= 1e-4f)
            {
                m_HasPath = false;
                return;
            }
            float step = speed * dt;
            Vector3 dir = to / dist;
            Vector3 next = step >= dist ? m_Destination : pos + dir * step;
            if (updatePosition) transform.position = next;
            Vector3 flat = new Vector3(dir.x, 0f, dir.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(flat);
            if (step >= dist) m_HasPath = false;
        }

        // The agents with a destination, moved by the frame loop after the scripts' Update.
        static readonly List<NavMeshAgent> s_Walking = new List<NavMeshAgent>();

        static NavMeshAgent() { FrameLoop.SystemsUpdate += TickAll; }

        static void TickAll(float dt)
        {
            s_Walking.RemoveAll(a => a == null);
            foreach (NavMeshAgent a in s_Walking.ToArray()) a.Tick(dt);
        }
    }

    // The baking component of the navigation package.
    public class NavMeshSurface : MonoBehaviour
    {
        public int bakeCount { get; private set; }

        public void BuildNavMesh() { bakeCount++; }
    }
}
