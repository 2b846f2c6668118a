/*
 * Drives a zombie enemy on top of the base AI state machine. Each frame it pushes movement,
 * feeding, seeking, attack, taunt and state values into the Animator. Hits become a hit reaction,
 * a death animation or a physics ragdoll, and the body comes back after a timed knock-down.
 * _boneControlType carries the body through Animated, Ragdoll and RagdollToAnim: TakeDamage or
 * Kill make the ragdoll, then the Reanimate coroutine (started through SetReanimation) hands the
 * pose to the Animator, then LateUpdate blends it back and enters Alerted. Navmesh helpers snap
 * destinations and trap positions onto the mesh, and taunts follow a cooldown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Game;
using Game.Gameplay;
using Game.Settings;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class HDK_AIZombieStateMachine : HDK_AIStateMachine
{
    #region Classes
    /// <summary>
    /// One bone's world pose, recorded at the moment a ragdoll ends; LateUpdate blends from these
    /// values into the animated pose.
    /// </summary>
    [Serializable]
    public class BodyPartSnapshot
    {
        #region Fields
        public Transform transform;
        public Vector3 position;
        public Quaternion rotation;
        #endregion
    }
    #endregion

    #region Fields

    /// <summary>
    /// Perception and temperament values (field of view in degrees, the rest in 0..1); this class
    /// only exposes them through properties.
    /// </summary>
    [SerializeField, Range(10.0f, 360.0f)]
    private float _fov = 50.0f;
    [SerializeField, Range(0.0f, 1.0f)]
    private float _sight = 0.5f;
    [SerializeField, Range(0.0f, 1.0f)]
    private float _hearing = 1.0f;
    [SerializeField, Range(0.0f, 1.0f)]
    private float _aggression = 0.5f;
    /// <summary>
    /// Head health. Head hits on a ragdoll subtract from it, the damage canvas shows 100 minus it,
    /// and Reanimate restores it to 100.
    /// </summary>
    [SerializeField, Range(0, 100)]
    private int _health = 100;

    /// <summary>
    /// Accumulated damage per body half, added to without a cap in TakeDamage; lower-body damage at
    /// or above _crawlThreshold makes isCrawling true.
    /// </summary>
    [SerializeField, Range(0, 100)]
    private int _lowerBodyDamage = 0;
    [SerializeField, Range(0, 100)]
    private int _upperBodyDamage = 0;
    [SerializeField, Range(0, 100)]
    private int _crawlThreshold = 90;

    [SerializeField, Range(0.0f, 1.0f)]
    private float _intelligence = 0.5f;
    /// <summary>
    /// Drains in Update in proportion to the cube of speed; see the worked example there.
    /// </summary>
    [SerializeField, Range(0.0f, 1.0f)]
    private float _satisfaction = 1.0f;
    [SerializeField]
    private float _replenishRate = 0.5f;
    [SerializeField]
    private float _depletionRate = 0.1f;

    /// <summary>
    /// When set, the speed property also writes through to the NavMeshAgent; otherwise speed only
    /// feeds the Animator.
    /// </summary>
    [SerializeField]
    private bool _updateNavAgentSpeed = false;

    [SerializeField]
    private float _reanimationBlendTime = 1.5f;
    [SerializeField]
    private float _reanimationWaitTime = 3.0f;
    /// <summary>
    /// Layers that the get-up raycast in LateUpdate treats as ground.
    /// </summary>
    [SerializeField]
    private LayerMask _geometryLayers = 0;

    /// <summary>
    /// Seconds between taunts, applied by GetIsTauntReady.
    /// </summary>
    [SerializeField]
    private float _tauntReuseTime = 30.0f;

    /// <summary>
    /// One snapshot per transform under the root bone, created in Start and refilled each time a
    /// ragdoll ends.
    /// </summary>
    private List<BodyPartSnapshot> _bodyPartSnapShots = new List<BodyPartSnapshot>();
    private int _seeking = 0;
    private bool _feeding = false;
    private bool _crawling = false;

    private int _attackType = 0;
    private int _tauntType = 0;

    private float _speed = 0.0f;

    /// <summary>
    /// Time.time at which Reanimate handed the ragdoll back to the Animator; LateUpdate measures
    /// its placement window and blend from here.
    /// </summary>
    private float _ragdollEndTime = float.MinValue;
    /// <summary>
    /// Seconds after that point during which LateUpdate keeps re-placing and re-turning the root
    /// before the pose blend starts.
    /// </summary>
    private float _mecanimTransitionTime = 0.1f;
    /// <summary>
    /// Time.timeSinceLevelLoad before which no new taunt is allowed; zero means ready.
    /// </summary>
    private float _tauntTime = 0.0f;

    /// <summary>
    /// Decides how TakeDamage treats a hit and whether LateUpdate runs the get-up blend.
    /// </summary>
    private AIBoneControlType _boneControlType = AIBoneControlType.Animated;

    private Vector3 _ragdollHipPosition;
    private Vector3 _ragdollFeetPosition;
    private Vector3 _ragdollHeadPosition;

    /// <summary>
    /// Animator parameter ids hashed once, so the per-frame setters skip string lookups.
    /// </summary>
    private int _speedHash = Animator.StringToHash("Speed");
    private int _seekingHash = Animator.StringToHash("Seeking");
    private int _feedingHash = Animator.StringToHash("Feeding");
    private int _attackHash = Animator.StringToHash("Attack");
    private int _crawlingHash = Animator.StringToHash("Crawling");
    private int _hitTriggerHash = Animator.StringToHash("Hit");
    private int _hitTypeHash = Animator.StringToHash("HitType");
    private int _lowerBodyDamageHash = Animator.StringToHash("Lower Body Damage");
    private int _upperBodyDamageHash = Animator.StringToHash("Upper Body Damage");
    private int _reanimateFromBackHash = Animator.StringToHash("Reanimate From Back");
    private int _reanimateFromFrontHash = Animator.StringToHash("Reanimate From Front");
    private int _stateHash = Animator.StringToHash("State");
    private int _tauntHash = Animator.StringToHash("Taunt");

    /// <summary>
    /// The pending knock-down timer, kept so SetReanimation can stop it before starting another.
    /// </summary>
    private IEnumerator _reanimationCoroutine;
    /// <summary>
    /// True when the Animator has a "Dead" parameter; death then plays as an animation and the
    /// ragdoll path is skipped.
    /// </summary>
    private bool _useDeadAnimation;
    #endregion

    #region Properties
    private GameObject Player;
    

    public float replenishRate { get { return _replenishRate; } }
    public float fov { get { return _fov; } }
    public float hearing { get { return _hearing; } }
    public float sight { get { return _sight; } }

    public bool crawling { get { return _crawling; } }
    public float intelligence { get { return _intelligence; } }
    public float satisfaction { get { return _satisfaction; } set { _satisfaction = value; } }
    public float aggression { get { return _aggression; } set { _aggression = value; } }
    public int health { get { return _health; } set { _health = value; } }
    public int attackType { get { return _attackType; } set { _attackType = value; } }
    public int tauntType { get { return _tauntType; } set { _tauntType = value; } }
    public bool feeding { get { return _feeding; } set { _feeding = value; } }
    public int seeking { get { return _seeking; } set { _seeking = value; } }
    /// <summary>
    /// Set in Start from whether the Animator has a "Taunt" parameter.
    /// </summary>
    public bool canTaunt { get; private set; }
    public float speed
    {
        get
        {
            return _speed;
        }
        set
        {
            // Goes through SetSpeed so the optional nav-agent update is applied.
            this.SetSpeed(value);
        }
    }

    private void SetSpeed(float speed)
    {
        this._speed = speed;

        if (!this._updateNavAgentSpeed)
        {
            return;
        }
        this._navAgent.speed = speed;
    }

    public bool isCrawling
    {
        get
        {
            // Example: with the default threshold of 90, lower-body damage of 90 or more reports
            // crawling, and UpdateAnimatorDamage passes that to the Crawling bool.
            return _lowerBodyDamage >= _crawlThreshold;
        }
    }

    /// <summary>
    /// Snaps the position onto the agent's navmesh areas within one unit and asks the traps manager
    /// for a trap there. Returns null when no mesh point is near, and records in IsTrapSpawnPlanned
    /// whether a trap came back.
    /// </summary>
    public Trap SpawnTrap(Vector3 position)
    {
        TrapsManager manager = this.Owner.GameplayDirector.TrapsManager;

        NavMeshHit hit;
        if (!NavMesh.SamplePosition(position, out hit,1,this.navAgent.areaMask))
        {
            return null;
        }

        Trap trap = manager.SpawnTrap(hit.position);
        this.IsTrapSpawnPlanned = trap != null;

        return trap;
    }

    /// <summary>
    /// True only for a complete path whose corner list, start and end included, has at most two
    /// entries, that is one straight segment with no turns.
    /// </summary>
    public bool IsPathValid(Vector3 position)
    {
        var path = new NavMeshPath();
        var pathFound = this.navAgent.CalculatePath(position, path);
        return pathFound && path.status == NavMeshPathStatus.PathComplete && path.corners.SafeLength() <= 2;
    }

    public bool IsTrapSpawnPlanned { get; set; }
    #endregion

    #region Methods
    // Use this for initialization
    protected override void Start ()
    {
        // Base start runs first; the root bone and Animator are read only after it.
        base.Start();

        if (_rootBone != null)
        {
            // GetComponentsInChildren includes the root bone itself, so the root gets a snapshot
            // too, which LateUpdate needs to blend its position.
            Transform[] bones = _rootBone.GetComponentsInChildren<Transform>();
            foreach (Transform bone in bones)
            {
                BodyPartSnapshot snapShot = new BodyPartSnapshot();
                snapShot.transform = bone;
                _bodyPartSnapShots.Add(snapShot);
            }
        }

        // Pushes the inspector's starting damage into the Animator, so a zombie placed with heavy
        // lower-body damage starts out crawling.
        UpdateAnimatorDamage();
        if(!ShowDamageCanvas)
        {
            Destroy(DamageCanvas);
        }

        // Capability flags read from the Animator controller: a "Dead" parameter picks the
        // death-animation path over the ragdoll, and a "Taunt" parameter enables taunting.
        _useDeadAnimation = Array.Exists(animator.parameters, (parameter) => parameter.name == "Dead");
        canTaunt = Array.Exists(animator.parameters, (parameter) => parameter.name == "Taunt");

        Player = GameObject.Find("Player");
    }

    protected override void Update()
    {
        // The three guards halt the agent and skip the base update, so no state logic or Animator
        // write runs while the director is absent, the game is stopped or the tutorial is pending;
        // the tutorial case also drops remembered targets.
        GameplayDirector director = this.Owner == null ? null : Owner.GameplayDirector;


        if (director == null) 
        {
            this.StopNavMeshAgent();
            return;
        }

        if (!director.IsGameRunning)
        {
            this.StopNavMeshAgent();
            return;
        }

        if (director.WaitForTutorial) 
        {
            this.ClearAllTargets();
            this.StopNavMeshAgent();
            return;
        }

        // Animator values are written after the base update, so they carry whatever it changed
        // this frame.
        base.Update();
        
        // Animator

        if (_animator != null)
        {
            _animator.SetFloat(_speedHash, _speed);
            _animator.SetBool(_feedingHash, _feeding);
            _animator.SetInteger(_seekingHash, _seeking);
            _animator.SetInteger(_attackHash, _attackType);
            // The state enum is cast to int so the controller can branch on it.
            _animator.SetInteger(_stateHash, (int)_currentStateType);
            if (canTaunt)
            {
                _animator.SetInteger(_tauntHash, this._tauntType);
            }
        }

        // Example: speed 2, depletion 0.1 and a 0.02 s frame lose 0.1 × 0.02 / 100 × 8 = 0.00016;
        // a standing zombie (speed 0) loses nothing, and the value floors at zero.
        _satisfaction = Mathf.Max(0.0f, _satisfaction - _depletionRate * Time.deltaTime / 100.0f * Mathf.Pow(_speed, 3.0f));
    }

    protected void UpdateAnimatorDamage()
    {
        if (_animator == null)
        {
            return;
        }

        _animator.SetBool(_crawlingHash, this.isCrawling);
        _animator.SetInteger(_lowerBodyDamageHash, _lowerBodyDamage);
        _animator.SetInteger(_upperBodyDamageHash, _upperBodyDamage);
    }

    /// <summary>
    /// Forces death whatever the current damage. The state is exited and cleared to None, and the
    /// agent and collider switch off. Then either the Dead bool plays, or every body rigidbody goes
    /// non-kinematic and the body becomes a ragdoll. Both paths start the knock-down timer.
    /// </summary>
    public void Kill()
    {
        health = 0;

        if (_currentState)
        {
            _currentState.OnExitState();
            _currentState = null;
            _currentStateType = AIStateType.None;
        }

        if (_navAgent)
        {
            _navAgent.enabled = false;
        }

        if (_collider)
        {
            _collider.enabled = false;
        }

        // The Animator stays on in the death-animation case because it has to play the Dead
        // animation.
        if (!_useDeadAnimation && _animator != null)
        {
            _animator.enabled = false;
        }

        if (_useDeadAnimation)
        {
            this.PlayDeadAnimation();
            SetReanimation();
        }
        else
        {
            foreach (Rigidbody body in _bodyParts)
            {
                if (body)
                {
                    body.isKinematic = false;
                }
            }
            _boneControlType = AIBoneControlType.Ragdoll;
            SetReanimation();
        }


    }

    /// <summary>
    /// Only one reanimation timer runs: a call while one is pending cancels it and restarts the
    /// full wait, so repeated knock-downs extend the time on the ground.
    /// </summary>
    private void SetReanimation()
    {
        if (_reanimationCoroutine != null)
        {
            StopCoroutine(_reanimationCoroutine);
        }

        _reanimationCoroutine = Reanimate();
        StartCoroutine(_reanimationCoroutine);
    }

    /// <summary>
    /// These use the parameter name, as no hash is cached for "Dead".
    /// </summary>
    public void PlayDeadAnimation()
    {
        _animator.SetBool("Dead", true);
    }

    public void ResetDeadAnimation()
    {
        _animator.SetBool("Dead", false);
    }

    private bool shouldRagdoll = false;
    public bool ShowDamageCanvas;
    public float distanceToShow;
    public GameObject DamageCanvas;
    public Text headDamageText;
    public Text lowerDamageText;
    public Text upperDamageText;
    private float distance;

    /// <summary>
    /// Routes a hit by body state. With the death-animation controller every hit is a kill. An
    /// existing ragdoll takes the impulse and per-tag damage and restarts its timer. An animated
    /// body either plays a hit reaction or falls into a ragdoll with agent, Animator and collider
    /// switched off.
    /// </summary>
    public override void TakeDamage(Vector3 position, Vector3 force, int damage, Rigidbody bodyPart, int hitDirection = 0)
    {
        // Health is zeroed before anything else, so every later health check in this method sees
        // zero and the ragdoll branches always start the reanimation timer.
        _health = 0;

        if (_useDeadAnimation)
        {
            Kill();
            return;
        }

        var forceMag = force.magnitude;

        if (_boneControlType == AIBoneControlType.Ragdoll)
        {
            if (bodyPart != null)
            {
                if (forceMag > 1.0f)
                {
                    bodyPart.AddForce(force, ForceMode.Impulse);
                }
                if (bodyPart.CompareTag("Head"))
                {
                    _health = Mathf.Max(_health - damage, 0);

                }
                else if (bodyPart.CompareTag("Upper Body"))
                {
                    _upperBodyDamage += damage;
                }
                else if (bodyPart.CompareTag("Lower Body"))
                {
                    _lowerBodyDamage += damage;
                }
                UpdateAnimatorDamage();
                if (_health <= 0.0f)
                {
                    SetReanimation();
                }
            }
            return;
        }

        if (bodyPart != null)
        {
            shouldRagdoll = true;
            if (bodyPart.CompareTag("Upper Body"))
            {
                _upperBodyDamage += damage;
                UpdateAnimatorDamage();
            }
            else if (bodyPart.CompareTag("Lower Body"))
            {
                _lowerBodyDamage += damage;
                UpdateAnimatorDamage();
                shouldRagdoll = true;
            }
        }
        // A body that is mid get-up, damaged enough to crawl, or in a cinematic goes straight to
        // ragdoll instead of a hit reaction.
        if (_boneControlType != AIBoneControlType.Animated || isCrawling || cinematicEnabled)
        {
            shouldRagdoll = true;
        }

        // Hit-reaction path: a reaction number, chosen from the hit body part and its side, is
        // sent to the Animator with the Hit trigger, and the body stays animated.
        if (!shouldRagdoll)
        {
            var angle = 0.0f;
            if (hitDirection == 0)
            {
                // The angle is measured only when no direction is passed; a hitDirection of -1 or
                // 1 decides the side instead.
                angle = HDK_AIState.FindSignedAngle((position - transform.position).normalized, transform.forward);
            }
            var type = 0;
            if (bodyPart != null && bodyPart.gameObject.CompareTag("Head"))
            {
                if (angle < -10.0f || hitDirection == -1)
                {
                    type = 3;
                }
                else if (angle > 10.0f || hitDirection == 1)
                {
                    type = 1;
                }
                else
                {
                    type = 2;
                }
            }
            else if (bodyPart != null && bodyPart.gameObject.CompareTag("Upper Body"))
            {
                if (angle < -20.0f || hitDirection == -1)
                {
                    type = 4;
                }
                else if (angle > 20 || hitDirection == 1)
                {
                    type = 6;
                }
                else
                {
                    type = 5;
                }
            }

            if (_animator)
            {
                _animator.SetInteger(_hitTypeHash, type);
                _animator.SetTrigger(_hitTriggerHash);
            }
            return;
        }

        // The state is left before the ragdoll starts; with health at zero here the type becomes
        // Dead.
        if (_currentState)
        {
            if(health <= 0)
            {
                _currentState.OnExitState();
                _currentState = null;
                _currentStateType = AIStateType.Dead;
            }
            else
            {
                _currentState.OnExitState();
                _currentState = null;
                _currentStateType = AIStateType.None;
            }
        }

        if (_navAgent)
        {
            _navAgent.enabled = false;
        }

        if (_animator)
        {
            _animator.enabled = false;
        }

        if (_collider)
        {
            _collider.enabled = false;
        }

        // Every body rigidbody becomes physics-driven first; then the hit part alone gets the
        // impulse.
        foreach (Rigidbody body in _bodyParts)
        {
            if (body)
            {
                body.isKinematic = false;
            }
        }

        if (forceMag > 1.0f && bodyPart != null)
        {
            bodyPart.AddForce(force, ForceMode.Impulse);
        }
        // Marks the ragdoll, so later hits take the ragdoll branch at the top and Reanimate
        // accepts the body.
        _boneControlType = AIBoneControlType.Ragdoll;

        if (_health <= 0.0f)
        {
            SetReanimation();
        }
        
    }
    
    /// <summary>
    /// Resets to Idle and clears the taunt cooldown. If no Idle state is registered, the current
    /// state is left untouched.
    /// </summary>
    public void ClearState()
    {
        HDK_AIState state = null;
        _tauntTime = 0.0f;
        if (_states.TryGetValue(AIStateType.Idle, out state))
        {
            if (this._currentState != null) {
                this._currentState.OnExitState();
            }
            this._currentState = state;
            this._currentStateType = AIStateType.Idle;
            this._currentState.OnEnterState();
        }
    }

    /// <summary>
    /// Snaps the target onto the navmesh within 2 units and computes a path; if that fails, it
    /// snaps again within 1.5 units and retries. A complete path is followed to the snapped point,
    /// a partial one to its last corner, the closest reachable point. Returns the point used, or
    /// Vector3.zero when no destination was set.
    /// </summary>
    public Vector3 SetDestination(Vector3 position)
    {
        NavMeshHit hit;
        if (!NavMesh.SamplePosition(position, out hit, 2.0f, _navAgent.areaMask)) 
        {
            return Vector3.zero;
        }

        position = hit.position;

        var path = new NavMeshPath();

        if (!_navAgent.CalculatePath(position, path))
        {
            if (!NavMesh.SamplePosition(position, out hit, 1.5f, _navAgent.areaMask))
            {
                return Vector3.zero;
            }

            position = hit.position;
            // The retry is judged only by the path status below.
            _navAgent.CalculatePath(hit.position, path);
        }

        if (path.status == NavMeshPathStatus.PathInvalid)
        {
            return Vector3.zero;
        }

        if (path.status == NavMeshPathStatus.PathComplete)
        {
            _navAgent.SetDestination(position);
            return position;
        }
        else if (path.status == NavMeshPathStatus.PathPartial && path.corners.SafeLength() > 0)
        {
            position = path.corners[path.corners.Length - 1];
            _navAgent.SetDestination(position);

            return position;
        }

        return Vector3.zero;
    }

    /// <summary>
    /// Knock-down timer and hand-off to the Animator. It runs only for a ragdolled body or the
    /// death-animation path, and never without an Animator.
    /// </summary>
    protected IEnumerator Reanimate()
    {
        if ((!_useDeadAnimation && _boneControlType != AIBoneControlType.Ragdoll) || _animator == null)
        {
            yield break;
        }

       
        DificultySettings settings = this.Owner.GameplayDirector.Difficulty;
        // Listeners learn the respawn time up front; Reanimated goes out one second before health
        // returns. Example: a 5 s respawn time sends Reanimated at 4 s and restores health at 5 s.
        Messages.Send(MessageID.Enemy.KnockedDown, this, settings.EnemyRespawnTime);


        yield return new WaitForSeconds(settings.EnemyRespawnTime - 1.0f);
        Messages.Send(MessageID.Enemy.Reanimated, this.Owner, null);

        yield return new WaitForSeconds(1.0f);
        _health = 100;

        if (_useDeadAnimation)
        {
            ResetDeadAnimation();

            // The agent and collider that Kill switched off come back with the health; the state
            // is entered again when the Reanimated message respawns the owner.
            if (_navAgent)
            {
                _navAgent.enabled = true;
            }

            if (_collider)
            {
                _collider.enabled = true;
            }
            yield break;
        }

        // Only the ragdoll path reaches here: the end time anchors LateUpdate's blend, and
        // kinematic bodies stop physics from moving the bones the Animator will drive.
        _ragdollEndTime = Time.time;

        foreach (Rigidbody body in _bodyParts)
        {
            body.isKinematic = true;
        }

        _boneControlType = AIBoneControlType.RagdollToAnim;

        // Each bone's ragdoll pose is saved before the Animator is re-enabled, since the Animator
        // will overwrite the transforms once it runs.
        foreach (BodyPartSnapshot snapShot in _bodyPartSnapShots)
        {
            snapShot.position = snapShot.transform.position;
            snapShot.rotation = snapShot.transform.rotation;
        }

        // Head, mean-feet and (with a root bone) hip positions are read while the ragdoll pose
        // still holds. LateUpdate uses them to place and orient the body.
        _ragdollHeadPosition = _animator.GetBoneTransform(HumanBodyBones.Head).position;
        _ragdollFeetPosition = (_animator.GetBoneTransform(HumanBodyBones.LeftFoot).position + _animator.GetBoneTransform(HumanBodyBones.RightFoot).position) * 0.5f;
        _animator.enabled = true;

        if (_rootBone != null)
        {
            _ragdollHipPosition = _rootBone.position;

            // align is the world-up component of the configured hip axis: zero or more fires the
            // from-back trigger, negative the from-front one. Example: with ZAxis and a hip
            // forward of y = 0.9, the from-back trigger fires.
            float align = 0.0f;
            switch (_rootBoneAlignment)
            {
                case AIBoneAlignmentType.XAxis:
                    align = _rootBone.right.y;
                    break;
                case AIBoneAlignmentType.YAxis:
                    align = _rootBone.up.y;
                    break;
                case AIBoneAlignmentType.ZAxis:
                    align = _rootBone.forward.y;
                    break;
                case AIBoneAlignmentType.XAxisInverted:
                    align = -_rootBone.right.y;
                    break;
                case AIBoneAlignmentType.YAxisInverted:
                    align = -_rootBone.up.y;
                    break;
                case AIBoneAlignmentType.ZAxisInverted:
                    align = -_rootBone.forward.y;
                    break;
                default:
                    align = _rootBone.forward.y;
                    break;
            }

            if (align >= 0.0f)
            {
                _animator.SetTrigger(_reanimateFromBackHash);
            }
            else
            {
                _animator.SetTrigger(_reanimateFromFrontHash);
            }
        }
    }

    /// <summary>
    /// Runs after the Animator has posed the bones this frame, so the writes here override the
    /// animated pose during the get-up.
    /// </summary>
    protected virtual void LateUpdate()
    {
        if (_boneControlType == AIBoneControlType.RagdollToAnim)
        {
            // During the first _mecanimTransitionTime seconds, the whole character is moved and
            // turned to where the ragdoll lay, so the get-up animation starts under it.
            if (Time.time <= _ragdollEndTime + _mecanimTransitionTime)
            {
                // The root moves by the gap between the ragdoll hip and the animated hip. It then
                // drops onto the highest hit of a downward ray cast from 0.25 above, skipping the
                // zombie's own colliders.
                Vector3 ragdollDelta = _ragdollHipPosition - _rootBone.position;
                Vector3 position = transform.position + ragdollDelta;
                RaycastHit[] hits = Physics.RaycastAll(position + Vector3.up * 0.25f, Vector3.down, float.MaxValue, _geometryLayers);
                position.y = float.MinValue;
                foreach (RaycastHit hit in hits)
                {
                    if (!hit.transform.IsChildOf(transform))
                    {
                        position.y = Mathf.Max(hit.point.y, position.y);
                    }
                }

                Vector3 offset = Vector3.zero;
                if (_navAgent)
                {
                    offset.y = _navAgent.baseOffset;
                }

                // The result snaps to any navmesh area within 25 units when possible, and the
                // agent's base offset is added so the body sits at the agent's usual height.
                NavMeshHit navMeshHit;
                if (NavMesh.SamplePosition(position, out navMeshHit, 25.0f, NavMesh.AllAreas))
                {
                    transform.position = navMeshHit.position + offset;
                }
                else
                {
                    transform.position = position + offset;
                }

                // Both directions are flattened to the ground plane; the rotation turns the
                // animated feet-to-head line onto the ragdoll's, so the body faces the way it
                // fell.
                Vector3 ragdollDirection = _ragdollHeadPosition - _ragdollFeetPosition;
                ragdollDirection.y = 0.0f;

                Vector3 meanFeetPosition = 0.5f * (_animator.GetBoneTransform(HumanBodyBones.LeftFoot).position + _animator.GetBoneTransform(HumanBodyBones.RightFoot).position);
                Vector3 animatedDirection = _animator.GetBoneTransform(HumanBodyBones.Head).position - meanFeetPosition;
                animatedDirection.y = 0.0f;

                transform.rotation *= Quaternion.FromToRotation(animatedDirection.normalized, ragdollDirection.normalized);

            }
            // Blend weight from 0 to 1, starting once the placement window ends. Example: a blend
            // time of 1.5 and 0.85 s after the ragdoll ended gives (0.85 − 0.1) / 1.5 = 0.5.
            float blendAmount = Mathf.Clamp01((Time.time - _ragdollEndTime - _mecanimTransitionTime) / _reanimationBlendTime);

            foreach (BodyPartSnapshot snapShot in _bodyPartSnapShots)
            {
                // Only the root bone's position is blended; other bones take just the blended
                // rotation, and their positions follow from the hierarchy.
                if (snapShot.transform == _rootBone)
                {
                    snapShot.transform.position = Vector3.Lerp(snapShot.position, snapShot.transform.position, blendAmount);
                }
                snapShot.transform.rotation = Quaternion.Slerp(snapShot.rotation, snapShot.transform.rotation, blendAmount);
            }

            // Clamp01 returns exactly 1 once the ratio passes 1, so this test ends the blend.
            if (blendAmount == 1.0f)
            {
                _boneControlType = AIBoneControlType.Animated;
                if (_navAgent)
                {
                    _navAgent.enabled = true;
                }

                if (_collider)
                {
                    _collider.enabled = true;
                }

                // After getting up, the zombie enters Alerted if that state is registered.
                HDK_AIState state = null;
                if (_states.TryGetValue(AIStateType.Alerted, out state))
                {
                    if (this._currentState != null) {
                        this._currentState.OnExitState();
                    }
                    state.OnEnterState();
                    this._currentState = state;
                    this._currentStateType = AIStateType.Alerted;
                }
            }
        }
    }

    /// <summary>
    /// Fades the damage panel in at 2 alpha per second while within distanceToShow and out
    /// otherwise. It writes head (100 minus health), upper and lower damage as percentages. The
    /// Dead state adds an extra fade-out, which cancels the fade-in when close.
    /// </summary>
    void UpdateDamageCanvas()
    {
        if (DamageCanvas == null)
            return;
        if (!ShowDamageCanvas)
            return;

        if (_currentStateType == AIStateType.Dead)
        {
            DamageCanvas.GetComponent<CanvasGroup>().alpha -= Time.deltaTime * 2;
        }

        if (distance <= distanceToShow)
        {
            DamageCanvas.GetComponent<CanvasGroup>().alpha += Time.deltaTime * 2;
        }
        else
        {
            DamageCanvas.GetComponent<CanvasGroup>().alpha -= Time.deltaTime * 2;
        }

        // Example: health 25 shows 75 %, which is at least 70 and turns the text red.
        int headDamage = 100 - health;
        headDamageText.text = headDamage.ToString("F0") + " %";
        upperDamageText.text = _upperBodyDamage.ToString("F0") + " %";
        lowerDamageText.text = _lowerBodyDamage.ToString("F0") + " %";

        if (headDamage >= 70)
        {
            headDamageText.color = Color.red;
        }
        if (_upperBodyDamage >= 70)
        {
            upperDamageText.color = Color.red;
        }
        if (_lowerBodyDamage >= _crawlThreshold)
        {
            lowerDamageText.color = Color.red;
        }
    }

    /// <summary>
    /// Spots the player without any perception trigger. A living, unhidden player within
    /// _autoDetectRange of the eyes becomes the visual threat, but only if the first hit of a thin
    /// sphere cast (radius 0.1, triggers ignored) is tagged Player.
    /// </summary>
    public void CheckIsPlayerInAutoDetectRange(int layerMask)
    {
        var player = this.Owner.GameplayDirector.Player;

        if (player == null) {
            return;
        }

        if (!player.IsAlive) {
            return;
        }

        if (player.IsHidden) {
            return;
        }

        var position = player.TargetPosition;
        var toPlayer = position - this.eyes.position;
        var distanceToPlayer = toPlayer.magnitude;

        if (distanceToPlayer > this._autoDetectRange) 
        {
            return;
        }

        RaycastHit hitInfo;
        if (!Physics.SphereCast(this.eyes.position,0.1f,toPlayer.normalized,out hitInfo, toPlayer.magnitude, layerMask,QueryTriggerInteraction.Ignore)) 
        {
            return;
        }
        if (!hitInfo.collider.CompareTag ("Player")) 
        {
            return;
        }

        // The audio threat is cleared so the fresh sighting replaces any sound being tracked.
        VisualThreat.Set (AITargetType.Visual_Player, hitInfo.collider, hitInfo.point, distanceToPlayer);
        AudioThreat.Clear ();
    }

    /// <summary>
    /// Returns true at most once per _tauntReuseTime, and only while the player is at least twice
    /// the melee range away. A true result also starts the cooldown, so calling it commits to a
    /// taunt. Example: reuse 30 s, called at 12 s, next true at 42 s.
    /// </summary>
    public bool GetIsTauntReady()
    {
        if (!canTaunt)
        {
            return false;
        }

        // only taunt if not in danger
        if (inMeleeRange)
        {
            return false;
        }

        if (Vector3.Distance(this.Owner.GameplayDirector.Player.Position, this.Owner.Position) < _meleeRange * 2.0f)
        {
            return false;
        }


        if (_tauntTime > Time.timeSinceLevelLoad)
        {
            return false;
        }

        _tauntTime = Time.timeSinceLevelLoad + _tauntReuseTime;
        return true;
    }

    /// <summary>
    /// Leaves a disabled agent alone, as after Kill or a ragdoll hit switched it off.
    /// </summary>
    private void StopNavMeshAgent()
    {
        if (!this.navAgent.enabled)
        {
            return;
        }

        this.navAgent.isStopped = true;
    }
    #endregion
}
