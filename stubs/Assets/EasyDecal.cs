// Stand-in for the Easy Decal asset package (ch.sycoforge.Decal): not the package's code, written
// from the game's calls. It keeps the decals added; a push sinks the decals within its radius,
// and a decal sunk all the way no longer lies on the surface.
using System.Collections.Generic;
using UnityEngine;

namespace ch.sycoforge.Decal
{
    public class Decal
    {
        public Vector3 Position;
        public Quaternion Rotation;
        public float Scale;
        public int Index;
        public float Depth;
    }

    public class DecalDeformable
    {
        internal readonly List<Decal> Decals = new List<Decal>();

        public int AffectingDecalCount()
        {
            return Decals.FindAll(d => d.Depth < 1f).Count;
        }

        public void WorldPush(Vector3 position, float radius, float strength)
        {
            foreach (Decal decal in Decals)
                if (Vector3.Distance(decal.Position, position) <= radius)
                    decal.Depth += strength;
        }
    }

    public class DecalSystem : MonoBehaviour
    {
        public DecalDeformable Deformable { get; } = new DecalDeformable();

        public void addDecal(Vector3 position, Quaternion rotation, float scale = 1f, int index = 0)
        {
            Deformable.Decals.Add(new Decal { Position = position, Rotation = rotation, Scale = scale, Index = index });
            Debug.Log("decal " + index + " at " + position + " scale " + scale);
        }
    }
}
