using UnityEngine;

/// <summary>
/// A target or threat known to an AI: what it is, its collider (may be null), where it is and how
/// far away it was. A cleared target has type None and an infinite distance.
/// </summary>
public struct AITarget
{
    public AITargetType type { get; private set; }
    public Collider collider { get; private set; }
    public Vector3 position { get; private set; }
    public float distance { get; set; }

    public void Set(AITargetType targetType, Collider targetCollider, Vector3 targetPosition, float targetDistance)
    {
        type = targetType;
        collider = targetCollider;
        position = targetPosition;
        distance = targetDistance;
    }

    public void SetPosition(Vector3 targetPosition)
    {
        position = targetPosition;
    }

    public void Clear()
    {
        Set(AITargetType.None, null, Vector3.zero, float.PositiveInfinity);
    }
}
