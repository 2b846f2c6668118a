/*
 * Title menu. Once the opening delay ends, Submit plays the click sound and shows mode selection;
 * Back is overridden to do nothing, so Cancel has no effect.
 */
using Game.Localization;
using Game.Settings;

using UnityEngine;
using UnityEngine.UI;

namespace Game.GUI
{
    public class NintendoMainMenuView : NintendoBaseView
    {
        protected override void OnNext()
        {
            if (!IsControlEnabled) { return; }

            base.OnNext();

            Frontend.Show<NintendoModeSelectionView>();
        }

        protected override void OnBack()
        {
           
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            if (!IsControlEnabled) { return; }

            if (Input.GetButtonDown("Submit")) { Next(); }
        }
    }
}
