/*
 * Checks that UserSettings keeps one difficulty per game mode. After a reset Dark reads Hard, an
 * Easy set in Normal survives a switch of modes, and DEBUG mode ignores SetDifficulty and reads
 * DEBUG without changing what Normal holds.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class UserSettingsTests
    {
        [Fact]
        public void EachModeKeepsItsOwnDifficultyAndDebugReadsNoPrefs()
        {
            new Session("Login");
            UserSettings.ResetDifficulties();
            UserSettings.GameMode = EGameMode.Normal;
            UserSettings.SetDifficulty(EDifficulty.Easy);
            UserSettings.GameMode = EGameMode.Dark;
            Assert.Equal(EDifficulty.Hard, UserSettings.GetDifficulty());
            UserSettings.GameMode = EGameMode.Normal;
            Assert.Equal(EDifficulty.Easy, UserSettings.GetDifficulty());
            UserSettings.GameMode = EGameMode.DEBUG;
            UserSettings.SetDifficulty(EDifficulty.Hard);
            Assert.Equal(EDifficulty.DEBUG, UserSettings.GetDifficulty());
            UserSettings.GameMode = EGameMode.Normal;
            Assert.Equal(EDifficulty.Easy, UserSettings.GetDifficulty());
        }
    }
}
