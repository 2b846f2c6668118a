/*
 * On each physics step, reads and logs the decal system's count of affecting decals. When there
 * are none, each child that finds an object tagged Ground straight below it adds a decal half a
 * unit beneath itself. Otherwise each child pushes the deformable surface at its own position with
 * 2 and 0.1.
 */
using UnityEngine;
using ch.sycoforge.Decal;

public class VacuumCleaner : MonoBehaviour 
{
    public DecalSystem system;

	// Update is called once per frame
	void FixedUpdate () 
    {
        int affectingDecalCount = system.Deformable.AffectingDecalCount();
        Debug.Log(affectingDecalCount);

        if (affectingDecalCount < 1)
        {
            foreach (Transform t in transform)
            {
                RaycastHit hit;
                Physics.Raycast(t.position, Vector3.down, out hit);

                Debug.DrawRay(t.position, Vector3.down * 100f, Color.red);
                // A missed ray leaves hit.transform null, which skips that child.
                if (hit.transform && hit.transform.tag == "Ground")
                {
                    system.addDecal(t.position + Vector3.down * 0.5f, Quaternion.identity);
                }
            }
        }
        else
        {
            foreach (Transform t in transform)
            {
                system.Deformable.WorldPush(t.position, 2f, 0.1f);
            }
        }
	}
}
