using UnityEngine;
using Game.Gameplay;

public abstract class HDK_AIZombieState : HDK_AIState
{
    protected Agent Owner
    {
        get
        {
            if (_zombieStateMachine != null)
            {
                return _zombieStateMachine.Owner;
            }

            return null;
        }
    }

    protected HDK_AIZombieStateMachine _zombieStateMachine;
    protected int _playerLayerMask = -1;
    protected int _bodyPartLayer = -1;
    protected int _visualLayerMask = -1;

    /// <summary>
    /// Executes the on enable behaviour.  Instantiate variables here.
    /// </summary>
    private void Awake()
    {
        _playerLayerMask = LayerMask.GetMask("Player", "Default", "Interact");
        // Adding 1 sets bit 0, the Default layer, because that bit is clear in the GetMask result
        // for these three layers.
        _visualLayerMask = LayerMask.GetMask("Player", "AI Body Part", "Visual Aggravator") + 1;
        _bodyPartLayer = LayerMask.NameToLayer("AI Body Part");
    }

    public override void SetStateMachine(HDK_AIStateMachine stateMachine)
    {
        // Only an exact HDK_AIZombieStateMachine is accepted; a subclass or other machine leaves
        // _zombieStateMachine null, and the other members then return early.
        if (stateMachine.GetType() == typeof(HDK_AIZombieStateMachine))
        {
            base.SetStateMachine(stateMachine);

            _zombieStateMachine = (HDK_AIZombieStateMachine)stateMachine;
        }
    }

    /// <summary>
    /// Enter and Stay both run the sight check; Exit never does.
    /// </summary>
    public override void OnTriggerEvent(AITriggerEventType eventType, Collider other)
    {
        if (eventType == AITriggerEventType.Exit)
        {
            return;
        }

        if (_zombieStateMachine == null)
        {
            return;
        }

        if (other.CompareTag("Player"))
        {
            if (_stateMachine.Owner == null)
            {
                return;// no one owns this state machine.
            }

            var player = _stateMachine.Owner.GameplayDirector.Player;
            if (player.IsHidden)
            {
                return;
            }

            // When the player is not newly sighted, the state machine falls back to its
            // auto-detect range check.
            if (!IsInLineOfSight(player, other))
            {
                _zombieStateMachine.CheckIsPlayerInAutoDetectRange(_playerLayerMask);
            }
        }
    }

    protected virtual bool ColliderIsVisible(Collider other, out RaycastHit hitInfo, int layerMask = -1)
    {
        hitInfo = new RaycastHit();
        if (_zombieStateMachine == null)
        {
            return false;
        }

        Vector3 eyesPosition = _stateMachine.sensorPosition;
        Vector3 vectorToResource = other.transform.position - eyesPosition;

        // 1. Check too see if within FOV.
        if (Vector3.Angle(vectorToResource, transform.forward) > _zombieStateMachine.fov * 0.5f)
        {
            return false;
        }

        // 2. Check if there is an unobstructed line of sight between the eyes (we are using a ray) and the other agent.
        float closestDistance = float.MaxValue;
        // Sight scales the sensor radius, so a sight of 0.5 with radius 10 casts 5 units.
        float sensorDistance = _zombieStateMachine.sensorRadius * _zombieStateMachine.sight;
        RaycastHit[] sightHits = Physics.RaycastAll(eyesPosition, vectorToResource.normalized, sensorDistance, layerMask);
        Collider closestCollider = null;
        foreach (RaycastHit h in sightHits)
        {
            if (h.distance < closestDistance)//something closer than the previous closest
            {
                // Without a GameObject named "Player" in the scene, no hit is recorded and the
                // method returns false.
                if (GameObject.Find("Player")) // Only while a player exists in the scene
                {
                    if (h.transform.gameObject.layer == _bodyPartLayer)
                    {
                        // Hits on this zombie's own body parts are skipped so the zombie cannot
                        // block its own view.
                        if (_stateMachine != GameSceneManager.instance.GetAIStateMachine(h.rigidbody.GetInstanceID()))// This StateMachine
                        {
                            closestDistance = h.distance;
                            closestCollider = h.collider;
                            hitInfo = h;
                        }
                    }
                    else
                    {
                        closestDistance = h.distance;
                        closestCollider = h.collider;
                        hitInfo = h;
                    }
                }
            }
        }

        // 3. see if the ray that we are using for line-sight collides with the collider that we are testing.
        return closestCollider != null && closestCollider.gameObject == other.gameObject;
    }

    private bool IsInLineOfSight(Player player, Collider other)
    {
        var lastThreat = _zombieStateMachine.VisualThreat.type;
        var distance = Vector3.Distance(_zombieStateMachine.sensorPosition, other.transform.position);

        // not a visual player threat, or the threat is closer than previous sighting.
        if ((lastThreat != AITargetType.Visual_Player) || (distance < _zombieStateMachine.VisualThreat.distance))
        {
            Vector3 eyesPosition = _stateMachine.eyes.position;
            // The check aims at the player's TargetPosition, but the stored threat uses the
            // trigger collider's position and the distance from sensorPosition.
            Vector3 vectorToPlayer = player.TargetPosition - eyesPosition;

            // 1. Check too see if within FOV.
            if (Vector3.Angle(vectorToPlayer, transform.forward) > _zombieStateMachine.fov * 0.5f)
            {
                return false;
            }
            // 2. Check if there is an unobstructed line of sight between the eyes (we are using a ray) and the other agent.
            RaycastHit raycastHit;
            // A 0.1 radius sphere stops exactly at the player, so the first blocking collider on
            // the path is what gets hit; triggers are ignored.
            if (!Physics.SphereCast(eyesPosition, 0.1f, vectorToPlayer.normalized, out raycastHit, vectorToPlayer.magnitude, _playerLayerMask, QueryTriggerInteraction.Ignore))
            {
                return false;
            }
            // 3. see if the ray that we are using for line-sight collides with the collider that we are testing.
            if (!raycastHit.collider.CompareTag("Player"))
            {
                return false;
            }

            // Otherwise we found someone new of some tag.
            _zombieStateMachine.VisualThreat.Set(AITargetType.Visual_Player, other, other.transform.position, distance);
            
            // A visual sighting replaces any sound threat.
            _zombieStateMachine.AudioThreat.Clear();

            // Paralysis also needs a valid path, so a player seen through glass or across a gap
            // inside the range is not paralysed.
            if (distance < player.Settings.ParalyseRange && _zombieStateMachine.IsPathValid(other.transform.position))
            {
                player.Paralyze(_zombieStateMachine.Owner as Enemy);
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Same test as IsInLineOfSight, but it records no threat and never paralyses.
    /// </summary>
    public bool IsPlayerInLineOfSight()
    {
        Vector3 eyesPosition = _stateMachine.eyes.position;
        Vector3 vectorToPlayer = Owner.GameplayDirector.Player.TargetPosition - eyesPosition;

        // 1. Check too see if within FOV.
        if (Vector3.Angle(vectorToPlayer, transform.forward) > _zombieStateMachine.fov * 0.5f)
        {
            return false;
        }
        // 2. Check if there is an unobstructed line of sight between the eyes (we are using a ray) and the other agent.
        RaycastHit raycastHit;
        if (!Physics.SphereCast(eyesPosition, 0.1f, vectorToPlayer.normalized, out raycastHit, vectorToPlayer.magnitude, _playerLayerMask, QueryTriggerInteraction.Ignore))
        {
            return false;
        }
        // 3. see if the ray that we are using for line-sight collides with the collider that we are testing.
        if (!raycastHit.collider.CompareTag("Player"))
        {
            return false;
        }

        return true;
    }
}
