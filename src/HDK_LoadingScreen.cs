using System;
using System.Collections;
using Game.GUI;
using Game.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The touch build's loading screen. It survives the load, shows the progress, initializes the
/// loaded scene's root (the root object named "Scene"), starts it once ready, then removes itself.
/// The scene's GameScene sees it while it lives, so it does not start itself.
/// </summary>
public class HDK_LoadingScreen : LoadingScreen
{
    [SerializeField] private Text m_Status;

    public static void LoadScene(string sceneName, GameObject loadingPrefab, string startSceneName)
    {
        GameObject instance = Instantiate(loadingPrefab);
        DontDestroyOnLoad(instance);

        HDK_LoadingScreen screen = instance.GetComponent<HDK_LoadingScreen>();
        screen.StartSceneName = startSceneName;
        screen.StartCoroutine(screen.Load_Coroutine(sceneName));
    }

    private IEnumerator Load_Coroutine(string sceneName)
    {
        AsyncOperation loading = SceneManager.LoadSceneAsync(sceneName);
        // Resumed after each frame's physics step: the loaded objects' Start (where GameScene reads
        // StartSceneName) has run by then, and their first Update, which needs the scene
        // initialized, has not.
        while (!loading.isDone)
        {
            SetProgress(loading.progress);
            yield return new WaitForFixedUpdate();
        }
        SetProgress(1f);

        IScene scene = FindScene(sceneName);
        if (scene != null)
        {
            scene.Initialize();
            while (!scene.IsReady)
            {
                yield return null;
            }
            scene.Start();
        }

        Destroy(gameObject);
    }

    private void SetProgress(float progress)
    {
        if (m_Status != null)
        {
            m_Status.text = "{0:P0}".FormatWith(progress);
        }
    }

    private static IScene FindScene(string sceneName)
    {
        for (int i = 0; i < SceneManager.sceneCount; ++i)
        {
            Scene scene = SceneManager.GetSceneAt(i);
            if (scene.name != sceneName)
            {
                continue;
            }

            GameObject root = Array.Find(scene.GetRootGameObjects(), (go) => go.name.ToLower() == "scene");
            return root != null ? root.GetComponent<IScene>() : null;
        }
        return null;
    }
}
