/*
 * Scene root that initializes and starts every ISceneObject beneath it and ends the game by
 * loading a menu scene. Initialize_Internal sets up the InputController, collects scene objects
 * including inactive ones, initializes each and picks out the Frontend; StartScene_Internal then
 * starts each object. When no LoadingScreen exists, Start runs both steps itself through a
 * coroutine that waits until every object is ready. Otherwise the two steps arrive through IScene.
 * Messages is initialized in Start and deinitialized in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using Game.GUI;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Gameplay
{
    public class GameScene : BaseBehaviour, IScene
    {
        public InputController InputController { get; private set; }

        public Frontend Frontend { get; private set; }

        /// <summary>
        /// With immediately set, the menu loads at once. Otherwise the success or failure view is
        /// shown and the menu loads after the coroutine's 2 s plus the 4 s default wait, 6 s in
        /// all.
        /// </summary>
        public void FinishGame(bool isSuccess, bool immediately = false)
        {
            if (immediately)
            {
                ExitToMainMenu();
                return;
            }

            if (isSuccess)
            {
                Frontend.Show<GameFinishedView>();
                StartCoroutine(ExitToMainMenu_Coroutine());
            }
            else
            {
                Frontend.Show<GameFailedView>();
                StartCoroutine(ExitToMainMenu_Coroutine());
            }
        }

        private void Start()
        {
            Messages.Initialize();

            var screen = FindObjectOfType<LoadingScreen>();
            // Without a loading screen, debug game mode and difficulty are forced and the scene
            // starts itself.
            if (screen == null)
            {
              UserSettings.GameMode = EGameMode.DEBUG;
              UserSettings.SetDifficulty(EDifficulty.DEBUG);
              StartCoroutine(StartScene_Coroutine());
              return;
            }

            // The scene to return to when the game ends.
            m_StartScene = screen.StartSceneName;
        }

        private void OnDestroy()
        {
            Messages.Deinitialize();
        }

        private List<ISceneObject> m_SceneObjects = new List<ISceneObject>(32);
        private string m_StartScene;

        bool IScene.IsReady
        {
            get { return GetIsReady(); }
        }

        void IScene.Initialize()
        {
            Initialize_Internal();
        }

        void IScene.Start()
        {
            StartScene_Internal();
        }

        private void Initialize_Internal()
        {
            // Only an active InputController is found, and it is initialized before any scene
            // object.
            InputController = GetComponentInChildren<InputController>(false);
            InputController.Initialize();

            m_SceneObjects.AddRange(GetComponentsInChildren<ISceneObject>(true));

            foreach (var obj in m_SceneObjects)
            {
                obj.Initialize(this);
                // If several scene objects are Frontends, the last one found is kept.
                var frontend = obj as Frontend;
                if (frontend != null)
                {
                    Frontend = frontend;
                }
            }
        }

        private void StartScene_Internal()
        {
            foreach (var obj in m_SceneObjects)
            {
                obj.Start(this);
            }
        }

        private IEnumerator StartScene_Coroutine()
        {
            Initialize_Internal();
            // Waits one frame, then polls readiness every frame.
            yield return null;

            while (!GetIsReady())
            {
                yield return null;
            }

            StartScene_Internal();
        }

        private bool GetIsReady()
        {
            for (int i = 0; i < m_SceneObjects.Count; i++)
            {
                if (!m_SceneObjects[i].IsReadyForActivation)
                {
                    return false;
                }
            }

            return true;
        }

        private IEnumerator ExitToMainMenu_Coroutine(float waitBeforeFinish = 4.0f)
        {
            yield return new WaitForSeconds(2.0f);
            if (GameObject.FindGameObjectsWithTag("Reklama").Length != 0)
              GameObject.FindGameObjectWithTag("Reklama").GetComponent<Reklamy>().reklam();
            yield return new WaitForSeconds(waitBeforeFinish);
            ExitToMainMenu();
        }

        private void ExitToMainMenu()
        {
            if (m_StartScene.IsNullOrEmpty())
            {
                // Empty when no loading screen supplied a name; the menu is then chosen by
                // controller type.
                m_StartScene = Frontend.ControllerType == EControllerType.Gamepad ? "NintendoStartScene" : "StartScreen";
            }
            SceneManager.LoadScene(m_StartScene);
        }
    }
}
