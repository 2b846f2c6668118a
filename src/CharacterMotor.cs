using System;
using UnityEngine;

/// <summary>
/// Speeds, gravity and jump of a CharacterMotor, and its current velocity.
/// </summary>
[Serializable]
public class CharacterMotorMovement
{
    public float maxForwardSpeed = 3.0f;
    public float maxBackwardsSpeed = 2.0f;
    public float gravity = 10.0f;
    public float maxFallSpeed = 20.0f;
    public float jumpHeight = 1.0f;

    [NonSerialized] public Vector3 velocity;
}

/// <summary>
/// The moving body the character stands on (one with a Rigidbody) and the matrix it had when last
/// followed.
/// </summary>
[Serializable]
public class CharacterMotorMovingPlatform
{
    public bool enabled = true;

    [NonSerialized] public Transform activePlatform;
    [NonSerialized] public bool newPlatform;
    [NonSerialized] public Vector3 platformVelocity;
    [NonSerialized] public Vector3 activeLocalPoint;
    [NonSerialized] public Vector3 activeGlobalPoint;
    [NonSerialized] public Matrix4x4 lastMatrix;
}

/// <summary>
/// Moves the CharacterController each frame: inputMoveDirection (length up to 1) at the forward
/// or backwards speed, gravity up to the fall speed, a jump when inputJump is held on the ground,
/// and the moves of the platform it stands on.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
    public CharacterMotorMovement movement = new CharacterMotorMovement();
    public CharacterMotorMovingPlatform movingPlatform = new CharacterMotorMovingPlatform();

    [NonSerialized] public Vector3 inputMoveDirection = Vector3.zero;
    [NonSerialized] public bool inputJump;

    private CharacterController m_Controller;

    private void Awake()
    {
        m_Controller = GetComponent<CharacterController>();
    }

    private void Update()
    {
        // Read before following the platform, whose move does not touch the ground.
        bool isGrounded = m_Controller.isGrounded;
        FollowPlatform();

        float speed = Vector3.Dot(inputMoveDirection, transform.forward) < 0f ? movement.maxBackwardsSpeed : movement.maxForwardSpeed;
        Vector3 velocity = inputMoveDirection * speed;
        velocity.y = Mathf.Max(movement.velocity.y - movement.gravity * Time.deltaTime, -movement.maxFallSpeed);
        if (isGrounded && inputJump)
        {
            velocity.y = Mathf.Sqrt(2f * movement.gravity * movement.jumpHeight);
            movingPlatform.activePlatform = null;
        }

        m_Controller.Move(velocity * Time.deltaTime);

        // Landed: the fall ends, so gravity builds up from zero again.
        if (m_Controller.isGrounded && velocity.y < 0f)
        {
            velocity.y = 0f;
        }
        movement.velocity = velocity;
    }

    /// <summary>
    /// Moves by as much as the platform moved the standing point since lastMatrix.
    /// </summary>
    private void FollowPlatform()
    {
        Transform platform = movingPlatform.activePlatform;
        if (!movingPlatform.enabled || platform == null)
        {
            return;
        }

        Matrix4x4 matrix = platform.localToWorldMatrix;
        if (!movingPlatform.newPlatform)
        {
            Vector3 point = movingPlatform.activeLocalPoint;
            Vector3 moved = matrix.MultiplyPoint3x4(point) - movingPlatform.lastMatrix.MultiplyPoint3x4(point);
            if (moved != Vector3.zero)
            {
                m_Controller.Move(moved);
            }
        }
        movingPlatform.lastMatrix = matrix;
        movingPlatform.newPlatform = false;
    }

    /// <summary>
    /// The ground touched becomes the active platform when it has a Rigidbody; other ground
    /// clears it.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        if (hit.normal.y <= 0.5f)
        {
            return;
        }

        Transform platform = hit.collider.attachedRigidbody != null ? hit.transform : null;
        if (platform != movingPlatform.activePlatform)
        {
            movingPlatform.activePlatform = platform;
            movingPlatform.newPlatform = true;
        }
    }
}
