/*
 * Default and maximum look sensitivity per axis, with one instance per input type in
 * PlayerSettings.
 */
using System;

using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class SensitivitySettings
    {
        public Vector2 Default  = new Vector2(15f, 15f);
        public Vector2 Max      = new Vector2(50f, 50f);
    }
}
