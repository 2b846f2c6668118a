/*
 * Pairs an activation type with the reuse time that GameSettings.GetScaryObjectReuseTime returns
 * for it.
 */
using System;

using Game.Gameplay;

using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class ScaryObjectActivation
    {
        public ScaryObject.EActivationType Type;
        public float ReuseTime = 0f;
    }
}
