// The host's scene builders: each builds a scene's objects as its scene file would set them.
using System;
using Game.GUI;
using Game.Gameplay;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The gamepad build (--gamepad): the House InputController is of type Gamepad.</summary>
        public static bool Gamepad;

        /// <summary>
        /// Each scene name is paired with the builder method that makes its objects. The name House
        /// is the one the options view's play button passes to StartGame.
        /// </summary>
        public static void Register(GameHost host)
        {
            // Copied before the registrations, so the static flag holds the host's setting by the
            // time any builder reads it.
            Gamepad = host.Gamepad;
            SceneManager.Register("Login", Login);
            SceneManager.Register("StartScreen", StartScreen);
            SceneManager.Register("NintendoStartScene", NintendoStartScene);
            SceneManager.Register("House", House);
            SceneManager.Register("Sandbox", Sandbox);
        }

        static void Login()
        {
            GameObject root = Obj("Login");
            // The component type and the methods the buttons call are named only by strings, so a
            // renamed type or method is not caught when compiling.
            Component login = Add(root, "QQLoin");
            Button("ButtonQQ", root.transform, () => Call(login, "Sen"));
            Button("ButtonWeChat", root.transform, () => Call(login, "Sen2"));
            Button("ButtonEnter", root.transform, () => Call(login, "LoginSugger"));
        }

        static void StartScreen()
        {
            GameObject root = Obj("StartScene");
            Add<StartScene>(root);
            GameObject frontendObject = Obj("Frontend", root.transform);
            Audio(frontendObject);
            var frontend = Add<Frontend>(frontendObject);

            GameObject screenObject = Obj("StartScreen", frontend);
            Audio(screenObject, Clip("MenuMusic", 60f), true).volume = 0f;
            // The arguments after the type name are field name and value pairs: the click clip and
            // the loading screen prefab built below.
            Component screen = Add(screenObject, "Game.GUI.StartScreen", "m_ClickSound", Clip("Click", 0.2f), "m_LoadingPrefab", LoadingPrefab());
            Fade(screenObject);
            Action click = () => Call(screen, "PlayClickSound");
            // The method name and arguments are captured now, and Call runs only when the button
            // fires. For example, on("StartGame", new object[] { "House" }) later calls StartGame
            // with "House".
            Func<string, object[], Action> on = (method, args) => () => Call(screen, method, args);

            var mainMenu = Add<MainMenuView>(Obj("MainMenuView", frontend));
            Button("ButtonNormal", mainMenu, click, on("StartNormalMode", null));
            Button("ButtonDark", mainMenu, click, on("StartDarkMode", null));
            Button("ButtonHints", mainMenu, click, on("OpenHint", null));
            Button("ButtonMoreGames", mainMenu, click, on("RedirectToMoreGames", null));
            Button("ButtonGooglePlus", mainMenu, click, on("RedirectToGooglePlus", null));
            Button("ButtonFacebook", mainMenu, click, on("RedirectToFacebook", null));
            Button("ButtonYouTube", mainMenu, click, on("RedirectToYouTube", null));
            // These handlers are Frontend methods passed directly, not looked up by name on the
            // screen component.
            Button("ButtonAD", mainMenu, click, frontend.ShowAD);
            Button("ButtonQuit", mainMenu, click, frontend.ExitGame);
            // Set after the main menu's buttons exist, so the default view is already complete.
            Set(frontend, "m_DefaultView", mainMenu);

            GameObject options = Obj("GameOptionsView", frontend);
            Add<GameOptionsView>(options);
            Add<Dropdown>(Obj("DropdownDifficulty", options.transform));
            Text("TextDescription", options.transform);
            Toggle("ToggleExtraLocks", options.transform);
            Button("ButtonPlay", options.transform, click, on("StartGame", new object[] { "House" }));
            Button("ButtonBack", options.transform, click, on("Back", null));

            var hints = Add<HintsView>(Obj("HintsView", frontend));
            Text("TextHints", hints, "Hide from the enemy. Find the keys. Get out.");
            Button("ButtonBack", hints, click, on("Back", null));

            var rateUs = Add<RateUsView>(Obj("RateUsView", frontend));
            Text("TextRateUs", rateUs, "Do you like the game? Rate it!");
            // The lambdas capture rateUs, so each press calls the view built here.
            Button("ButtonLater", rateUs, click, () => rateUs.Postpone());
            Button("ButtonRate", rateUs, click, () => rateUs.RateUs());
        }

        /// <summary>The black full-screen fade the menus start a level behind.</summary>
        static void Fade(GameObject parent)
        {
            GameObject fade = Obj("BlackFade", parent.transform);
            // The full black image stays hidden while the group's alpha is 0.
            Add<CanvasGroup>(fade).alpha = 0f;
            Add<Image>(fade).color = Color.black;
            Add<HDK_UIFade>(fade);
        }

        /// <summary>The touch build's loading screen prefab (HDK_LoadingScreen).</summary>
        static GameObject LoadingPrefab()
        {
            // The loading screen is built inside the delegate handed to Engine.Prefab. The
            // returned object is what StartScreen stores in m_LoadingPrefab.
            return Engine.Prefab(() =>
            {
                GameObject loading = Obj("LoadingScreen");
                // The loading text is created first so that it can be assigned as the screen's
                // m_Status field.
                Add<HDK_LoadingScreen>(loading, "m_Status", Text("TextLoading", loading.transform, "Loading"));
                return loading;
            });
        }
    }
}
