using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class NintendoTests
    {
        static string Selected() { return EventSystem.current.currentSelectedGameObject.name; }

        static Session Difficulty(string mode)
        {
            var s = new Session("NintendoStartScene");
            s.Run("wait 0.3\npress Submit\nwait 0.3\npress " + mode + "Mode\nwait 2.4");
            return s;
        }

        [Fact]
        public void TitleFadesTheMusicInAndSubmitAfterTheDelayOpensTheModeSelection()
        {
            var s = new Session("NintendoStartScene");
            Assert.Contains("[audio] NintendoStartScreen: play MenuMusic loop", s.Run("wait 0.1\npress Submit"));
            Assert.NotNull(GameObject.Find("ButtonStart"));
            Assert.InRange(GameObject.Find("NintendoStartScreen").GetComponent<AudioSource>().volume, 0.1f, 0.2f);
            Assert.Equal("", s.Run("wait 0.2\npress Cancel"));
            Assert.Equal("[audio] Frontend: one-shot Click", s.Run("press Submit"));
            Assert.Null(GameObject.Find("ButtonStart"));
            Assert.Equal("ButtonNormal", Selected());
        }

        [Fact]
        public void ModeDpadSelectsAndAModeAttacksThenOpensTheDifficultyUnlessCancelledBefore()
        {
            var s = new Session("NintendoStartScene");
            s.Run("wait 0.3\npress Submit\nwait 0.3\naxis DpadX 1\nwait 0.1");
            Assert.Equal("ButtonDark", Selected());
            s.Run("axis DpadX -1\nwait 0.1\naxis DpadX 0\npress Cancel\nwait 0.3\npress Submit\nwait 0.3");
            Assert.Equal("ButtonNormal", Selected());
            Assert.Contains("[audio] Frontend: one-shot DarkAttack", s.Run("press DarkMode\nwait 0.1\npress Cancel"));
            var dark = GameObject.Find("CharacterDark").GetComponent<Animator>();
            Assert.Equal(2, dark.GetInteger("Attack"));
            Assert.Equal(EGameMode.Dark, UserSettings.GameMode);
            s.Run("wait 2");
            Assert.Equal(0, dark.GetInteger("Attack"));
            Assert.Equal("ToggleHard", Selected());

            s.Run("wait 0.3\npress Cancel\nwait 0.3");
            Assert.Contains("currentActivity.ShowPause()", s.Run("tap ButtonNormal"));
            Assert.Equal(EGameMode.Normal, UserSettings.GameMode);
            s.Run("wait 2.1");
            Assert.Equal("ToggleNormal", Selected());
        }

        [Fact]
        public void DifficultyFollowsTheSelectionHideFlipsExtraLocksCancelGoesBack()
        {
            var s = Difficulty("Normal");
            Assert.Contains("ToggleNormal: on", s.Run("show"));
            string screen = s.Run("touch ToggleEasy down\nwait 0.1\nshow");
            Assert.Contains("[audio] Frontend: one-shot Toggle", screen);
            Assert.Contains("TextDescription: \"The enemy is slow and forgets you quickly\\n\\n\\n Plenty of time to hide\\n\\n\\n\"", screen);
            Assert.Contains("ToggleNormal: off", screen);
            Assert.Equal(EDifficulty.Easy, UserSettings.GetDifficulty());
            s.Run("press Hide");
            Assert.True(UserSettings.GetExtraLocks());
            s.Run("press Cancel");
            Assert.Equal("ButtonNormal", Selected());
        }

        [Fact]
        public void SubmitCallsTheActivityAndTheLoadingScreenShowsProgressAndLoadsHouse()
        {
            var s = Difficulty("Dark");
            string output = s.Run("press Submit\nwait 0.04\nshow\nwait 0.07");
            Assert.Contains("currentActivity.ShowPause()", output);
            Assert.Contains("TextStatus: \"30 %\"", output);
            Assert.EndsWith("[scene] House", output);
        }
    }
}
