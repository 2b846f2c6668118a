using System.Collections.Generic;
using Game.Gameplay;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// Base of an AI brain. It collects the HDK_AIState components on its object, runs the current
/// state every frame and switches to the state type it returns. It keeps one target and the
/// visual and audio threats, and passes sensor triggers, IK and arrival at the target on to the
/// current state.
/// </summary>
public abstract class HDK_AIStateMachine : MonoBehaviour
{
    /// <summary>
    /// Cleared every fixed step; the sensor's trigger events set it again while the threat is in
    /// sight. The audio threat stays until a state clears it.
    /// </summary>
    public AITarget VisualThreat;
    public AITarget AudioThreat;

    [SerializeField] protected Transform _rootBone;
    [SerializeField] protected AIBoneAlignmentType _rootBoneAlignment = AIBoneAlignmentType.ZAxis;
    [SerializeField] protected float _meleeRange = 1.5f;
    [SerializeField] protected float _autoDetectRange = 3.0f;

    [SerializeField] private float m_StoppingDistance = 1.0f;
    [SerializeField] private Transform m_Eyes;
    [SerializeField] private SphereCollider m_Sensor;
    [SerializeField] private HDK_AIWaypointNetwork m_WaypointNetwork;
    [SerializeField] private bool m_UseRootRotation;

    protected Animator _animator;
    protected NavMeshAgent _navAgent;
    protected Collider _collider;
    protected List<Rigidbody> _bodyParts = new List<Rigidbody>();
    protected Dictionary<AIStateType, HDK_AIState> _states = new Dictionary<AIStateType, HDK_AIState>();
    protected HDK_AIState _currentState;
    protected AIStateType _currentStateType = AIStateType.None;

    private AITarget m_Target;
    private bool m_IsTargetReached;
    private int m_CurrentWaypoint = -1;

    public Agent Owner { get; private set; }
    public Animator animator { get { return _animator; } }
    public NavMeshAgent navAgent { get { return _navAgent; } }
    public Transform eyes { get { return m_Eyes != null ? m_Eyes : transform; } }
    public bool useRootRotation { get { return m_UseRootRotation; } }
    public bool cinematicEnabled { get; set; }
    public bool isTargetReached { get { return m_IsTargetReached; } }
    /// <summary>
    /// True while the target is the player and within melee range on the ground plane.
    /// </summary>
    public bool inMeleeRange { get; private set; }
    public AITargetType targetType { get { return m_Target.type; } }
    public Vector3 targetPosition { get { return m_Target.position; } }
    public int targetColliderID { get { return m_Target.collider != null ? m_Target.collider.GetInstanceID() : -1; } }

    /// <summary>
    /// The sensor sphere's world centre, or the machine's position without a sensor.
    /// </summary>
    public Vector3 sensorPosition
    {
        get { return m_Sensor != null ? m_Sensor.transform.localToWorldMatrix.MultiplyPoint3x4(m_Sensor.center) : transform.position; }
    }

    /// <summary>
    /// The sensor sphere's world radius, or the auto-detect range without a sensor.
    /// </summary>
    public float sensorRadius
    {
        get
        {
            if (m_Sensor == null)
            {
                return _autoDetectRange;
            }

            Vector3 scale = m_Sensor.transform.lossyScale;
            return m_Sensor.radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
        }
    }

    public void SetTarget(AITarget target)
    {
        m_Target = target;
    }

    public void SetTarget(AITargetType type, Collider collider, Vector3 position, float distance)
    {
        m_Target.Set(type, collider, position, distance);
    }

    /// <summary>
    /// Also forgets that the target was reached, so a target set next is reported on arrival even
    /// where the machine stands.
    /// </summary>
    public void ClearTarget()
    {
        m_Target.Clear();
        m_IsTargetReached = false;
    }

    protected void ClearAllTargets()
    {
        ClearTarget();
        VisualThreat.Clear();
        AudioThreat.Clear();
    }

    public void NavAgentControl(bool positionUpdate, bool rotationUpdate)
    {
        if (_navAgent)
        {
            _navAgent.updatePosition = positionUpdate;
            _navAgent.updateRotation = rotationUpdate;
        }
    }

    /// <summary>
    /// The current waypoint of the network, which also becomes the target; the first call gives
    /// the first waypoint and increment moves on to the next one. Without waypoints it is the
    /// machine's own position.
    /// </summary>
    public Vector3 GetWaypointPosition(bool increment)
    {
        int count = m_WaypointNetwork != null ? m_WaypointNetwork.Waypoints.Count : 0;
        if (count == 0)
        {
            return transform.position;
        }

        if (m_CurrentWaypoint < 0 || m_CurrentWaypoint >= count)
        {
            m_CurrentWaypoint = 0;
        }
        else if (increment)
        {
            m_CurrentWaypoint = (m_CurrentWaypoint + 1) % count;
        }

        Vector3 position = m_WaypointNetwork.Waypoints[m_CurrentWaypoint].position;
        SetTarget(AITargetType.Waypoint, null, position, Vector3.Distance(position, transform.position));
        return position;
    }

    public virtual void TakeDamage(Vector3 position, Vector3 force, int damage, Rigidbody bodyPart, int hitDirection = 0)
    {
    }

    protected virtual void Awake()
    {
        Owner = GetComponentInParent<Agent>();
        _animator = GetComponent<Animator>();
        _navAgent = GetComponent<NavMeshAgent>();

        // The body collider is the first solid one; the sensor, unless set, the first trigger
        // sphere.
        foreach (Collider collider in GetComponents<Collider>())
        {
            if (!collider.isTrigger && _collider == null)
            {
                _collider = collider;
            }
            else if (collider.isTrigger && m_Sensor == null)
            {
                m_Sensor = collider as SphereCollider;
            }
        }

        if (_rootBone != null)
        {
            _bodyParts.AddRange(_rootBone.GetComponentsInChildren<Rigidbody>());
        }

        foreach (Rigidbody bodyPart in _bodyParts)
        {
            GameSceneManager.instance.RegisterAIStateMachine(bodyPart.GetInstanceID(), this);
        }
    }

    /// <summary>
    /// Registers the states and picks the first one (Idle if there is one). It is entered on the
    /// first Update, since the states need the owner's GameplayDirector.
    /// </summary>
    protected virtual void Start()
    {
        foreach (HDK_AIState state in GetComponents<HDK_AIState>())
        {
            AIStateType type = state.GetStateType();
            if (_states.ContainsKey(type))
            {
                continue;
            }

            _states.Add(type, state);
            state.SetStateMachine(this);

            if (_currentStateType == AIStateType.None || type == AIStateType.Idle)
            {
                _currentStateType = type;
            }
        }

        if (_animator != null)
        {
            foreach (HDK_AIStateMachineLink link in _animator.GetBehaviours<HDK_AIStateMachineLink>())
            {
                link.stateMachine = this;
            }
        }
    }

    protected virtual void FixedUpdate()
    {
        VisualThreat.Clear();
    }

    protected virtual void Update()
    {
        UpdateTarget();

        // No running state: enter the one of the current type, if there is one (the initial
        // state, or none after a kill).
        if (_currentState == null)
        {
            if (!_states.TryGetValue(_currentStateType, out _currentState))
            {
                return;
            }
            _currentState.OnEnterState();
        }

        // The state objects are compared, not the types. A type without a state (such as Dead) is
        // recorded while the current state keeps running.
        AIStateType newStateType = _currentState.OnUpdate();
        HDK_AIState newState;
        if (_states.TryGetValue(newStateType, out newState) && newState != _currentState)
        {
            _currentState.OnExitState();
            newState.OnEnterState();
            _currentState = newState;
        }
        _currentStateType = newStateType;
    }

    /// <summary>
    /// Measures the target on the ground plane. Reaching it or leaving it is reported to the
    /// current state.
    /// </summary>
    private void UpdateTarget()
    {
        bool isReached = false;
        inMeleeRange = false;

        if (m_Target.type != AITargetType.None)
        {
            m_Target.distance = (m_Target.position - transform.position).To2D().magnitude;
            isReached = m_Target.distance <= m_StoppingDistance;
            inMeleeRange = m_Target.type == AITargetType.Visual_Player && m_Target.distance <= _meleeRange;
        }

        if (isReached == m_IsTargetReached)
        {
            return;
        }

        m_IsTargetReached = isReached;
        if (_currentState != null)
        {
            _currentState.OnDestinationReached(isReached);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        OnTriggerEvent(AITriggerEventType.Enter, other);
    }

    private void OnTriggerStay(Collider other)
    {
        OnTriggerEvent(AITriggerEventType.Stay, other);
    }

    private void OnTriggerExit(Collider other)
    {
        OnTriggerEvent(AITriggerEventType.Exit, other);
    }

    private void OnTriggerEvent(AITriggerEventType eventType, Collider other)
    {
        if (_currentState != null)
        {
            _currentState.OnTriggerEvent(eventType, other);
        }
    }

    private void OnAnimatorIK(int layerIndex)
    {
        if (_currentState != null)
        {
            _currentState.OnAnimatorIKUpdated();
        }
    }
}
