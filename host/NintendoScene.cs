// The host's builder of the NintendoStartScene scene.
using System;
using System.Reflection;
using Game.GUI;
using Game.Gameplay;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        static void NintendoStartScene()
        {
            GameObject root = Obj("StartScene");
            Add<StartScene>(root);
            GameObject frontendObject = Obj("Frontend", root.transform);
            Audio(frontendObject);
            var frontend = Add<Frontend>(frontendObject);
            AudioClip click = Clip("Click", 0.2f);

            var mainMenu = Add<NintendoMainMenuView>(Obj("NintendoMainMenuView", frontend));
            Set(mainMenu, "DefaultControl", Button("ButtonStart", mainMenu, mainMenu.Next), "ClickSound", click);
            Set(frontend, "m_DefaultView", mainMenu);

            var mode = Add<NintendoModeSelectionView>(Obj("NintendoModeSelectionView", frontend));
            // CharacterData is non-public, so it is created by reflection and its fields are set
            // by name.
            Type characterData = typeof(NintendoModeSelectionView).GetNestedType("CharacterData", BindingFlags.NonPublic);
            // Normal uses attack animation 1 and Dark uses 2. The sounds NormalAttack and
            // DarkAttack go into m_CharacterNormal and m_CharacterDark.
            foreach (var (name, attack) in new[] { ("Normal", 1), ("Dark", 2) })
            {
                var animator = Add<Animator>(Obj("Character" + name, mode));
                animator.AddParameter("Attack", AnimatorControllerParameterType.Int);
                object data = Set(Activator.CreateInstance(characterData), "Animator", animator, "AttackAnim", attack, "Sound", Clip(name + "Attack"));
                Set(mode, "m_Character" + name, data);
            }
            Button normal = Button("ButtonNormal", mode, mode.SetBoBi);
            // Only the normal button gets a listener, and it is also the default control.
            Set(mode, "m_ButtonNormal", normal, "m_ButtonDark", Button("ButtonDark", mode), "DefaultControl", normal, "ClickSound", click);

            var difficulty = Add<NintendoDifficultyView>(Obj("NintendoDifficultyView", frontend));
            Text("TextDescription", difficulty);
            var group = Add<ToggleGroup>(difficulty.gameObject);
            // The four difficulty toggles share one group, so at most one is on. The extra-locks
            // toggle stays outside it.
            foreach (string name in new[] { "Practice", "Easy", "Normal", "Hard" })
                Toggle("Toggle" + name, difficulty).group = group;
            Toggle("ToggleExtraLocks", difficulty);
            // Find relies on the ToggleNormal made above. If it is renamed, Find returns null and
            // GetComponent throws.
            Set(difficulty, "m_ToggleSound", Clip("Toggle", 0.2f), "DefaultControl", difficulty.transform.Find("ToggleNormal").GetComponent<Toggle>(), "ClickSound", click);

            GameObject screenObject = Obj("NintendoStartScreen", frontend);
            // The menu music starts at volume 0.
            Audio(screenObject, Clip("MenuMusic", 60f), true).volume = 0f;
            Component screen = Add(screenObject, "Game.GUI.NintendoStartScreen", "m_ClickSound", click, "m_SelectSound", Clip("Select", 0.2f), "m_LoadingPrefab", NintendoLoadingPrefab());
            ((Button)mainMenu.DefaultControl).onClick.AddPersistentListener(() => Call(screen, "PlaySelectSound"));
            Button("ButtonQuit", mainMenu, () => Call(screen, "ExitGame"));
            Fade(screenObject);

            // The event system sits at the scene root, outside StartScene.
            Add<EventSystem>(Obj("EventSystem"));
        }

        static NintendoLoadingScreen NintendoLoadingPrefab()
        {
            return Engine.Prefab(() =>
            {
                GameObject loading = Obj("NintendoLoadingScreen");
                GameObject start = Text("TextPressToStart", loading.transform, "Press to start").gameObject;
                // The press-to-start text starts hidden.
                start.SetActive(false);
                Add<NintendoLoadingScreen>(loading, "StartBtn", start, "m_Background", Add<Image>(Obj("Background", loading.transform)),
                    "m_TopPanel", Add<Image>(Obj("TopPanel", loading.transform)), "m_DownPanel", Add<Image>(Obj("DownPanel", loading.transform)),
                    "m_Status", Text("TextStatus", loading.transform), "m_ImageProgress", Add<Image>(Obj("ImageProgress", loading.transform)),
                    "m_PressToContinue", Add<CanvasGroup>(Obj("PressToContinue", loading.transform)));
                return loading;
            }).GetComponent<NintendoLoadingScreen>();
        }
    }
}
