// The House's gamepad parts: the HUD hints' texts and the crouch hint zones at the low ceilings.
using Game.GUI;
using Game.Gameplay;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Each tuple names a HUD control and the positive and negative text IDs for the
        /// HUDHintControl under its Hint child; the four controls with a single hint get 0 as the
        /// negative ID.
        /// </summary>
        static partial void HouseGamepad(HouseParts h)
        {
            foreach (var (control, positive, negative) in new[] { ("HUDCrouchControl", 450, 451), ("HUDHideControl", 452, 453),
                ("HUDInteractionControl", 454, 0), ("HUDDropControl", 455, 0), ("HUDAttackControl", 456, 0), ("HUDTrapEscapeControl", 457, 0) })
                Set(h.Screen.transform.Find(control + "/Hint").GetComponent<HUDHintControl>(), "m_PositiveTextID", positive, "m_NegativeTextID", negative);
            // Two mirrored zones at x = -3 and 3 in the hall, each a 2 by 2 by 3.5 trigger box;
            // the Ignore Raycast layer keeps default raycasts from hitting them.
            foreach (float x in new[] { -3f, 3f })
            {
                GameObject zone = Obj("CrouchHint", h.Rooms["Hall"], new Vector3(x, 1, -1.75f));
                zone.layer = LayerMask.NameToLayer("Ignore Raycast");
                var box = Add<BoxCollider>(zone);
                box.isTrigger = true;
                box.size = new Vector3(2, 2, 3.5f);
                Add<HintZone>(zone, "m_Zone", EHintZone.Crouch);
            }
        }
    }
}
