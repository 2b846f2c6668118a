/*
 * Static helpers for the cursor, pause detection and the active input mode; other classes branch
 * on the two mode checks to choose axes, settings and prefs keys.
 */
using UnityEngine;

namespace Game
{
    public static class InputUtils
    {
        public static bool IsJoystickConencted()
        {
            return false;
        }

        public static void UnlockCorsor()
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }

        public static void LockCorsor()
        {
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        
        public static bool IsGamePaused()
        {
            // Compares with a small threshold rather than with zero, so any time scale below
            // 0.0001 counts as paused.
            return Time.timeScale < 0.0001f;
        }
        
        public static bool IsKeyboardMouseControl()
        {
            return false;
        }
    }
}
