/*
 * Sets up the start scene whether Unity calls Start or the scene is driven through IScene. Each
 * path loads the system language and then initializes every ISceneObject found under this object,
 * including inactive ones, with this scene. IScene.Start does nothing, so the scene waits after
 * initializing.
 */
using Game.Localization;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Gameplay
{
    public class StartScene : BaseBehaviour, IScene
    {
        private List<ISceneObject> m_SceneObjects = new List<ISceneObject>(32);

        public InputController InputController { get; private set; }

        void Start()
        {
            Initialize_Internal();
        }

        public void MoreGame() {

        }

        /// <summary>
        /// The scene reports ready at all times, with no loading to wait for.
        /// </summary>
        bool IScene.IsReady => true;
        void IScene.Initialize()
        {
            Initialize_Internal();
        }
        void IScene.Start()
        {
            // Start in stand by
        }

        private void Initialize_Internal()
        {
            LocalizationManager.Instance.LoadSystemLanguage();

            // Get objects
            m_SceneObjects.AddRange(GetComponentsInChildren<ISceneObject>(true));

            foreach (var obj in m_SceneObjects)
            {
                obj.Initialize(this);
            }
        }
    }
}
