/*
 * Empty View subclass with no behaviour beyond its base class.
 */
namespace Game.GUI
{
    public class DummyView : View
    {

    }
}
