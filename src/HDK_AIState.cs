using UnityEngine;

/// <summary>
/// One state of an AI, a component on the state machine's object. The machine registers it under
/// GetStateType, runs OnUpdate every frame while it is current and switches to the state type
/// OnUpdate returns.
/// </summary>
public abstract class HDK_AIState : MonoBehaviour
{
    protected HDK_AIStateMachine _stateMachine;

    public abstract AIStateType GetStateType();

    public abstract AIStateType OnUpdate();

    public virtual void SetStateMachine(HDK_AIStateMachine stateMachine)
    {
        _stateMachine = stateMachine;
    }

    public virtual void OnEnterState() { }

    public virtual void OnExitState() { }

    public virtual void OnAnimatorIKUpdated() { }

    public virtual void OnTriggerEvent(AITriggerEventType eventType, Collider other) { }

    public virtual void OnDestinationReached(bool isReached) { }

    /// <summary>
    /// The angle in degrees between the two vectors, signed by the turn from 'from' to 'to' about
    /// the up axis: positive clockwise seen from above, negative anticlockwise.
    /// </summary>
    public static float FindSignedAngle(Vector3 from, Vector3 to)
    {
        float angle = Vector3.Angle(from, to);
        // The y part of Cross(from, to).
        float crossY = from.z * to.x - from.x * to.z;
        return crossY < 0f ? -angle : angle;
    }
}
