// The host's builder of the House scene.
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        static void House()
        {
        }
    }
}
