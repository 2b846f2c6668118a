/*
 * Empty View subclass, found by Frontend's lookup through its own class.
 */
namespace Game.GUI
{
    public class GameFinishedView : View
    {

    }
}
