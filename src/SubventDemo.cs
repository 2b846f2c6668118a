using UnityEngine;
using ch.sycoforge.Decal;

/// <summary>
/// Turns each child transform into a decal, then removes this object.
/// </summary>
public class SubventDemo : MonoBehaviour 
{
    public DecalSystem Decalsystem;
    private static System.Random rand = new System.Random();

	// Use this for initialization
	void Start () 
    {
        foreach (Transform t in transform)
        {
            // Next(0, 13) excludes 13, so the index is 0 to 12. Child x scale sets the size.
            Decalsystem.addDecal(t.position, t.rotation, t.localScale.x, rand.Next(0, 13));
        }
        Destroy(gameObject);
	}
	// Update is called once per frame
	void Update () 
    {          
	}
}
