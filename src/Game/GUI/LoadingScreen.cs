/*
 * Abstract base for loading screens; exposes the start scene name set by subclasses.
 */
using Game.Gameplay;

using UnityEngine;

namespace Game.GUI
{
    public abstract class LoadingScreen : MonoBehaviour
    {
        public string StartSceneName { get; protected set; }
    }
}
