/*
 * Runs the Login and StartScreen scenes to check the login buttons, the menu music fade, the
 * difficulty reset and per-mode saving, the extra locks, the hints navigation, the rate-us prompt
 * states and the link buttons. Several tests reuse the first session's prefs file in a new Session
 * to check what survives a restart, and they read or change UserSettings directly.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoginCallsTheAndroidActivityAndEnterOpensTheStartScreen()
        {
            var s = new Session("Login");
            // Each login button shows up as a call on the activity in the output, and Enter ends
            // by loading the start screen.
            string output = s.Run("tap ButtonQQ\ntap ButtonWeChat\ntap ButtonEnter");
            Assert.Contains("currentActivity.QQLogin()", output);
            Assert.Contains("currentActivity.WeChatLogin()", output);
            Assert.EndsWith("[scene] StartScreen", output);
        }

        [Fact]
        public void StartScreenShowsTheMainMenuFadesTheMusicInAndResetsDifficulties()
        {
            var s = new Session("StartScreen");
            // Easy is stored before the scene runs. Reading Normal mode afterwards shows that the
            // start screen resets difficulties.
            PlayerPrefs.SetInt("DifficultyNormalMode", (int)EDifficulty.Easy);
            string output = s.Run("wait 0.5");
            Assert.Contains("[audio] StartScreen: play MenuMusic loop", output);
            var music = GameObject.Find("StartScreen").GetComponent<AudioSource>();
            // Half a second in, the music is partway through its fade, and a second later it is at
            // full volume.
            Assert.InRange(music.volume, 0.4f, 0.6f);
            s.Run("wait 1");
            Assert.Equal(1f, music.volume);
            Assert.NotNull(GameObject.Find("ButtonNormal"));
            Assert.Null(GameObject.Find("ButtonPlay"));
            UserSettings.GameMode = EGameMode.Normal;
            Assert.Equal(EDifficulty.Normal, UserSettings.GetDifficulty());
        }

        [Fact]
        public void ModeOpensOptionsWhosePicksAreSavedPerModeAndExtraLocksPersist()
        {
            var s = new Session("StartScreen");
            string screen = s.Run("wait 0.1\ntap ButtonDark\nshow");
            // Dark mode opens on Hard, the third of four entries.
            Assert.Contains("DropdownDifficulty: \"Hard\" (2 of 4)", screen);
            Assert.Contains("TextDescription: \"The enemy is fast and comes back soon\\n\\n\\n Every step is heard\\n\\n\\n\"", screen);
            s.Run("set DropdownDifficulty 0\nset ToggleExtraLocks on\ntap ButtonBack\ntap ButtonNormal");
            Assert.Equal(EGameMode.Normal, UserSettings.GameMode);
            Assert.Contains("DropdownDifficulty: \"Normal\" (1 of 4)", s.Run("show"));
            UserSettings.GameMode = EGameMode.Dark;
            // Choosing entry 0 in Dark mode stored Easy for that mode, while Normal mode still
            // shows Normal.
            Assert.Equal(EDifficulty.Easy, UserSettings.GetDifficulty());

            // Reusing the prefs file shows that the extra locks toggle is kept across sessions.
            var again = new Session("StartScreen", s.Prefs);
            Assert.Contains("ToggleExtraLocks: on", again.Run("wait 0.1\ntap ButtonNormal\nshow"));
        }

        [Fact]
        public void HintsPushAndBackPops()
        {
            var s = new Session("StartScreen");
            s.Run("wait 0.1\ntap ButtonHints");
            Assert.NotNull(GameObject.Find("TextHints"));
            s.Run("tap ButtonBack");
            Assert.Null(GameObject.Find("TextHints"));
            Assert.NotNull(GameObject.Find("ButtonNormal"));
        }

        [Fact]
        public void RateUsShowsOnceAttemptsReachTheLimitThenLaterThenRate()
        {
            var s = new Session("StartScreen");
            s.Run("wait 0.1");
            Assert.Null(GameObject.Find("ButtonRate"));
            // A fresh prefs file starts in the Set state with a limit of 3. Setting the attempts
            // to that limit makes the next session show the prompt.
            Assert.Equal(UserSettings.ERateUsState.Set, UserSettings.GetRateUsState());
            Assert.Equal(3, UserSettings.GetRateUsAttemptsLimit());
            UserSettings.SetAttempts(3);

            s = new Session("StartScreen", s.Prefs);
            s.Run("wait 0.1\ntap ButtonLater");
            Assert.Null(GameObject.Find("ButtonRate"));
            Assert.Equal(UserSettings.ERateUsState.Postponed, UserSettings.GetRateUsState());
            // Later postpones the prompt and raises the limit to 8.
            Assert.Equal(8, UserSettings.GetRateUsAttemptsLimit());
            UserSettings.SetAttempts(5);

            s = new Session("StartScreen", s.Prefs);
            s.Run("wait 0.1");
            Assert.Null(GameObject.Find("ButtonLater"));
            // Rate opens the store page and marks the prompt completed, and after that a new
            // session shows no prompt.
            Assert.Contains("[url] market://details?id=com.studio.house", s.Run("tap ButtonRate"));
            Assert.Equal(UserSettings.ERateUsState.Completed, UserSettings.GetRateUsState());

            s = new Session("StartScreen", s.Prefs);
            s.Run("wait 0.1");
            Assert.Null(GameObject.Find("ButtonRate"));
        }

        [Fact]
        public void LinksOpenTheirPages()
        {
            var s = new Session("StartScreen");
            string output = s.Run("wait 0.1\ntap ButtonMoreGames\ntap ButtonGooglePlus\ntap ButtonFacebook\ntap ButtonYouTube");
            // Each link button prints its page as a url line.
            Assert.Contains("[url] market://search?q=pub:WelneTra", output);
            Assert.Contains("[url] https://plus.google.com/", output);
            Assert.Contains("[url] https://www.facebook.com/welnetra/", output);
            Assert.Contains("[url] https://www.youtube.com/channel/", output);
        }
    }
}
