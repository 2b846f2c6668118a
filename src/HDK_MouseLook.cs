using UnityEngine;

/// <summary>
/// Marks the player's look rig. Player finds it with GetComponentInChildren; it carries no state.
/// </summary>
public class HDK_MouseLook : MonoBehaviour
{
}
