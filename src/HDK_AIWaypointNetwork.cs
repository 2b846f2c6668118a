using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Waypoints holds the patrol route in list order; UIStart, UIEnd and DisplayMode are hidden from
/// the inspector.
/// </summary>
public class HDK_AIWaypointNetwork : MonoBehaviour
{
    // HideInInspector: keeps this variable from being added automatically to the inspector
    [HideInInspector]
    public int UIStart = 0;
    [HideInInspector]
    public int UIEnd = 0;

    // Add a List called Waypoints that is a List of Transform components
    // This is the list that will hold our collection of waypoints
    public List<Transform> Waypoints = new List<Transform>();

    // Assign the default PathDisplayMode
    [HideInInspector]
    public PathDisplayMode DisplayMode = PathDisplayMode.Connections;

}
