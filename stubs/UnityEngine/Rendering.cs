// Stand-in for the Unity engine: the rendering assets the game names (Sprite, Flare). Not Unity's
// code: blank placeholders with a name, since nothing is drawn.
namespace UnityEngine
{
    public sealed class Sprite : Object { }

    public sealed class Flare : Object { }
}
