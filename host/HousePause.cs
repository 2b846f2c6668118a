// The House's pause menus under the Frontend: PauseView (touch), NintendoPauseView (gamepad) and
// StandalonePauseView (keyboard and mouse, never opened in this build), and the EventSystem.
using Game.GUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        static partial void HousePause(HouseParts h)
        {
            string[] full = { "HorizontalLookSensitivity", "VerticalLookSensitivity", "SensitivityBoost", "SensitivityBoostAfter",
                "MusicVolumeSlider", "ButtonResume", "ButtonMainMenu", "ButtonResetToDefault" };
            PauseMenu<PauseView>(h, "HorizontalLookSensitivitySlider", "VerticalLookSensitivitySlider", "MusicVolumeSlider", "ButtonResume", "ButtonMainMenu");
            PauseMenu<NintendoPauseView>(h, full);
            PauseMenu<StandalonePauseView>(h, full);
            Add<EventSystem>(Obj("EventSystem", h.Root.transform));
        }

        /// <summary>A pause view with its sliders and buttons, each highlighted by a child image.</summary>
        static void PauseMenu<T>(HouseParts h, params string[] controls) where T : View
        {
            T view = Add<T>(Obj(typeof(T).Name, h.Frontend));
            foreach (string name in controls)
            {
                Selectable control = name.StartsWith("Button") ? Button(name, view) : Add<Slider>(Obj(name, view));
                control.targetGraphic = Add<Image>(Obj("Highlight", control));
            }
            view.gameObject.SetActive(false);
        }
    }
}
