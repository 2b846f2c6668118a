using UnityEngine;

/// <summary>
/// Marks the player's digital camera. Player finds it with GetComponent; it carries no state.
/// </summary>
public class HDK_DigitalCamera : MonoBehaviour
{
}
