/*
 * View subclass with an empty body; it adds nothing to View.
 */
using Game.Localization;
using Game.Settings;

using UnityEngine.UI;

namespace Game.GUI
{
    public class MainMenuView : View
    {
    }
}
