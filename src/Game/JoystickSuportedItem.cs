/*
 * Activates or deactivates its GameObject once, at Start, according to the active input mode;
 * touch means neither joystick nor keyboard-mouse is in use.
 */
using UnityEngine;

namespace Game
{
    public class JoystickSuportedItem : MonoBehaviour
    {
        [SerializeField] private bool m_IsGamepadControl = false;
        [SerializeField] private bool m_IsKeyboardMouseControl = false;
        [SerializeField] private bool m_IsTouchControl = false;

        private void Start()
        {
            bool isJoystickConencted        = InputUtils.IsJoystickConencted();
            bool isKeybordMouseConencted    = InputUtils.IsKeyboardMouseControl();

            bool isTouchConenceted          = !isJoystickConencted && !isKeybordMouseConencted;

            // The checks run in order and each SetActive replaces the one before, so with several
            // flags ticked the last one decides. With no flag ticked the object keeps its current
            // state.
            if(m_IsGamepadControl)
            {
                gameObject.SetActive(isJoystickConencted);
            }
            if(m_IsKeyboardMouseControl)
            {
                gameObject.SetActive(isKeybordMouseConencted);
            }
            if(m_IsTouchControl)
            {
                gameObject.SetActive(isTouchConenceted);
            }
        }
    }
}
