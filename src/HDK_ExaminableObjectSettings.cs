using UnityEngine;
using System;

/// <summary>
/// Holds zoom limits and a zoom flag for an examined object.
/// </summary>
public class HDK_ExaminableObjectSettings : MonoBehaviour
{
    // Can the object be zoomed?
    [Header("Examinable Object Settings")]
    public float 		MaxZoom;
	public float 		MinZoom;
	public bool 		canZoom;
}
