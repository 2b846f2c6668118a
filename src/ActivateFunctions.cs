/*
 * Serializable pairing of a receiving transform with a function name.
 */
using UnityEngine;

[System.Serializable]
public class ActivateFunctions
{
    public Transform reciever;
    public string functionName;
}
