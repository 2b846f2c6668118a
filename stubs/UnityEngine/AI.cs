// Stand-in for the Unity engine: navigation (UnityEngine.AI). The whole ground is walkable:
// sampled points drop onto the ground below them, paths are straight and complete, agents walk
// straight to their destination and enter an OffMeshLink when they pass its start on the way.
// Not Unity's code.
namespace UnityEngine.AI
{
    public enum NavMeshPathStatus { PathComplete, PathPartial, PathInvalid }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public bool hit { get; set; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The point dropped onto Default-layer ground within maxDistance below it; false when there is none.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            RaycastHit ground;
            // areaMask is ignored, and only colliders on the Default layer count here; Unity's
            // SamplePosition finds the nearest NavMesh point in any direction within maxDistance
            // and honors the mask.
            bool found = Physics.Raycast(sourcePosition + Vector3.up * 0.5f, Vector3.down, out ground, maxDistance + 0.5f, 1, QueryTriggerInteraction.Ignore);
            hit = new NavMeshHit { position = ground.point, distance = Vector3.Distance(sourcePosition, ground.point), hit = found };
            return found;
        }
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public struct OffMeshLinkData
    {
        public Vector3 startPos { get; internal set; }
        public Vector3 endPos { get; internal set; }
        public OffMeshLink offMeshLink { get; internal set; }
        public bool valid { get; internal set; }
    }

    public class OffMeshLink : Behaviour
    {
        public Transform startTransform;
        public Transform endTransform;
        public bool activated = true;
        public bool biDirectional = true;
    }

    public class NavMeshAgent : Behaviour
    {
        const float LinkReach = 0.5f;
        Vector3 m_Position, m_Destination;

        public float speed = 3.5f;
        public float angularSpeed = 120f;
        public float stoppingDistance;
        public float baseOffset;
        /// <summary>
        /// The mask is stored but never read by this stub; Unity keeps paths and movement inside
        /// the NavMesh areas it names.
        /// </summary>
        public int areaMask = NavMesh.AllAreas;
        public bool isStopped;
        public bool updatePosition = true;
        public bool updateRotation = true;
        public bool autoTraverseOffMeshLink = true;

        public bool hasPath { get; private set; }
        /// <summary>
        /// This is always false here; in Unity it stays true while a path asked for by
        /// SetDestination is still being computed.
        /// </summary>
        public bool pathPending { get { return false; } }
        public bool isPathStale { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public Vector3 destination { get { return m_Destination; } set { SetDestination(value); } }
        public Vector3 pathEndPosition { get { return hasPath ? m_Destination : Position; } }
        public float remainingDistance { get { return hasPath ? Vector3.Distance(Position, m_Destination) : 0f; } }
        public Vector3 velocity { get; private set; }
        public Vector3 desiredVelocity
        {
            get { return hasPath && remainingDistance > stoppingDistance ? (m_Destination - Position).normalized * speed : Vector3.zero; }
        }
        public Vector3 nextPosition { get { return Position; } set { m_Position = value; } }
        public bool isOnOffMeshLink { get; private set; }
        public OffMeshLinkData currentOffMeshLinkData { get; private set; }

        /// <summary>Where the agent stands: its transform while it drives the transform, else its own simulated position.</summary>
        Vector3 Position { get { return updatePosition ? transform.position : m_Position; } }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            m_Destination = target;
            hasPath = true;
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
        {
            bool ok = isActiveAndEnabled;
            path.corners = ok ? new[] { Position, targetPosition } : new Vector3[0];
            path.status = ok ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid;
            return ok;
        }

        public void ResetPath() { hasPath = false; }

        public bool Warp(Vector3 newPosition)
        {
            m_Position = transform.position = newPosition;
            hasPath = isOnOffMeshLink = false;
            return true;
        }

        /// <summary>Ends the current link with the agent at its end.</summary>
        public void CompleteOffMeshLink()
        {
            if (!isOnOffMeshLink) return;
            m_Position = currentOffMeshLinkData.endPos;
            if (updatePosition) transform.position = m_Position;
            isOnOffMeshLink = false;
            currentOffMeshLinkData = default(OffMeshLinkData);
        }

        void OnEnable() { m_Position = transform.position; }
        void OnDisable()
        {
            hasPath = isOnOffMeshLink = false;
            velocity = Vector3.zero;
        }

        internal override void EngineUpdate(float deltaTime)
        {
            if (updatePosition) m_Position = transform.position;
            velocity = Vector3.zero;
            if (isOnOffMeshLink)
            {
                // The agent jumps to the link's end on the next update, while Unity moves it
                // across the link over several frames.
                if (autoTraverseOffMeshLink) CompleteOffMeshLink();
                return;
            }
            Vector3 to = m_Destination - m_Position;
            float step = Mathf.Min(speed * deltaTime, to.magnitude - stoppingDistance);
            if (!hasPath || isStopped || step <= 0) return;
            Vector3 move = to.normalized * step;
            m_Position += move;
            velocity = deltaTime > 0 ? move / deltaTime : Vector3.zero;
            if (updatePosition) transform.position = m_Position;
            Vector3 flat = new Vector3(move.x, 0, move.z);
            if (updateRotation && flat.sqrMagnitude > 1e-8f)
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.LookRotation(flat), angularSpeed * deltaTime);
            foreach (OffMeshLink link in FindObjectsOfType<OffMeshLink>())
                if (link.isActiveAndEnabled && link.activated && link.startTransform != null && link.endTransform != null
                    && (Enter(link, link.startTransform.position, link.endTransform.position)
                        || link.biDirectional && Enter(link, link.endTransform.position, link.startTransform.position)))
                    break;
        }

        /// <summary>Steps onto a link when its start is near and its end is closer to the destination.</summary>
        bool Enter(OffMeshLink link, Vector3 start, Vector3 end)
        {
            if (Vector3.Distance(m_Position, start) > LinkReach || Vector3.Distance(end, m_Destination) >= Vector3.Distance(m_Position, m_Destination))
                return false;
            isOnOffMeshLink = true;
            currentOffMeshLinkData = new OffMeshLinkData { startPos = start, endPos = end, offMeshLink = link, valid = true };
            return true;
        }
    }
}
