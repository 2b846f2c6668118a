/*
 * Empty View subclass; Frontend's exact-type lookup finds it by its own class.
 */
namespace Game.GUI
{
    public class GameFailedView : View
    {

    }
}
