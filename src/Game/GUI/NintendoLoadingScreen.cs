/*
 * Single loading screen that survives scene changes. LoadScene creates it once from a prefab,
 * resets its display, and starts an asynchronous load with scene activation held back. Update
 * shows the progress as a percentage and releases activation at 0.9. Once the load is done, it
 * finds the loaded scene's root object named "scene" in any letter case, initializes its IScene,
 * and, when that scene reports ready, fades out the progress display and waits for Submit or
 * Space. StartGame hides the screen and starts the scene.
 */
using Game.Gameplay;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;

namespace Game.GUI
{
    public class NintendoLoadingScreen : LoadingScreen
    {

        [SerializeField] private float m_AnimationSpeed = 1.25f;

        public GameObject StartBtn;
        [SerializeField] private Image m_Background;
        [SerializeField] private Image m_TopPanel;
        [SerializeField] private Image m_DownPanel;
        [SerializeField] private Text m_Status;
        [SerializeField] private Image m_ImageProgress;
        [SerializeField] private CanvasGroup m_PressToContinue;


        /// <summary>
        /// Shared instance created on the first LoadScene call and reused for every later load.
        /// </summary>
        private static NintendoLoadingScreen instance;

        private AsyncOperation m_LoadingProcess;

        private string m_SceneName;

        // Scene loaded will cotains  ID 'Scene'
        private bool m_IsSceneInitialized;
        private IScene m_LoadedScene;

        private bool m_isWaitingForStart;

        public static void LoadScene(string sceneName, NintendoLoadingScreen prefab, string startSceneName)
        {
            if (instance == null)
            {
                instance = Instantiate<NintendoLoadingScreen>(prefab);
                DontDestroyOnLoad(instance.gameObject);
            }
            instance.ResetToDefault();
            instance.gameObject.SetActive(true);
            // With activation off, Unity's asynchronous load stops reporting at 0.9 until
            // allowSceneActivation is set to true.
            instance.m_LoadingProcess = SceneManager.LoadSceneAsync(sceneName);
            instance.m_LoadingProcess.allowSceneActivation = false;
            instance.m_SceneName = sceneName;
            instance.StartSceneName = startSceneName;
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space) && m_isWaitingForStart)
            {
                Debug.Log("11");
                StartGame();
            }
            if (m_isWaitingForStart)
            {
                if (Input.GetButtonDown("Submit"))
                {
                    StartGame();
                }
                return;
            }

            // The standard P0 format shows a fraction as a whole percentage, so a progress of 0.45
            // displays as 45 percent.
            m_Status.text = "{0:P0}".FormatWith(m_LoadingProcess.progress);

            if (m_LoadingProcess.isDone)
            {
                InitializeScene();

                if (m_LoadedScene == null) { return; }
                if (!m_LoadedScene.IsReady) { return; }

                SetWaitingForStart();
            }
            else
            {
                // A progress of 0.9 means the scene data is loaded and waiting for activation, so
                // activation is allowed from then on.
                if (m_LoadingProcess.progress < 0.9f) { return; }

                m_LoadingProcess.allowSceneActivation = true;
            }
            // This is reached once loading is done and the scene is ready, because the earlier
            // returns skip it otherwise; the start button therefore appears in the same frame the
            // screen begins waiting.
            if (m_LoadingProcess.progress == 1.0f)
            {
                print("gogogo");
                StartBtn.SetActive(true);
            }
        }

        public void Start()
        {

        }

        private void BtnApp()
        {
            StartBtn.SetActive(true);
        }

        private void InitializeScene()
        {
            // The guard makes IScene.Initialize run only once per load; ResetToDefault clears the
            // flag for the next load.
            if (m_IsSceneInitialized) { return; }

            for (int i = 0; i < SceneManager.sceneCount; ++i)
            {
                var scene = SceneManager.GetSceneAt(i);

                if (scene.name != m_SceneName) { continue; }

                // Names are compared in lower case, so a root named "Scene" matches. Array.Find
                // returns null when no root has that name.
                var sceneRoot = Array.Find(scene.GetRootGameObjects(), root => root.name.ToLower() == "scene");
                var sceneController = sceneRoot.GetComponent<IScene>();

                sceneController.Initialize();

                m_IsSceneInitialized = true;
                m_LoadedScene = sceneController;

                break;
            }
        }

        private void SetWaitingForStart()
        {
            if (m_isWaitingForStart) { return; }

            m_isWaitingForStart = true;

            // Fades both the image and the text to transparent over one second, ignoring
            // timeScale.
            m_ImageProgress.CrossFadeAlpha(0.0f, 1.0f, true);
            m_Status.CrossFadeAlpha(0.0f, 1.0f, true); //Fade text out

        }

        private void ResetToDefault()
        {
            m_isWaitingForStart = false;
            m_IsSceneInitialized = false;
            m_LoadedScene = null;

            m_Status.text = "{0:P0}".FormatWith(0);

            // A duration of zero restores full opacity immediately, undoing the fade from a
            // previous load.
            m_ImageProgress.CrossFadeAlpha(1.0f, 0.0f, true); //Fade image in
            m_Status.CrossFadeAlpha(1.0f, 0.0f, true); //Fade text in
        }

        /// <summary>
        /// Needs m_LoadedScene to be set, so it can run only after the scene has been initialized.
        /// Deactivating the object also stops Update.
        /// </summary>
        public void StartGame()
        {
            gameObject.SetActive(false);

            m_LoadedScene.Start();

            m_isWaitingForStart = false;
        }
    }
}
