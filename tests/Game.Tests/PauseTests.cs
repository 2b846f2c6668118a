/*
 * Checks the pause screens in House: the touch view freezes time, shows the stored settings,
 * applies music volume at once and stores look sensitivity on resume; the gamepad view opens only
 * when the player may pause, keeps focus, stores the boosts and resets to defaults. Settings are
 * written through UserSettings before a session runs so the views read them when they open.
 */
using Game.Gameplay;
using Host;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class PauseTests
    {
        static GameplayDirector Director { get { return Object.FindObjectOfType<GameplayDirector>(); } }

        static float Slider(string name) { return GameObject.Find(name).GetComponent<UnityEngine.UI.Slider>().value; }

        [Fact]
        public void ThePauseButtonFreezesTheGameAndShowsTheStoredSettings()
        {
            var s = new Session("House");
            // Stored before the first Run so the pause view starts from them.
            UserSettings.SetLookSensitivity(new Vector2(10, 40));
            UserSettings.SetMusicVolume(0.8f);
            // Four seconds paused produce no ad.
            Assert.DoesNotContain("ad shown", s.Run("wait 1\ntap ButtonPause\nwait 4"));
            Assert.Equal(0f, Time.timeScale);
            Assert.False(Object.FindObjectOfType<InputController>().IsLookControlEnabled);
            // The sliders show 10 and 40 as 0.2 and 0.8, a fiftieth of each, and the music volume
            // as stored.
            Assert.Equal(new[] { 0.2f, 0.8f, 0.8f }, new[] { Slider("HorizontalLookSensitivitySlider"), Slider("VerticalLookSensitivitySlider"), Slider("MusicVolumeSlider") });
            Assert.NotNull(GameObject.Find("ButtonResume"));
            Assert.Null(GameObject.Find("Highlight"));

            s.Run("tap ButtonResume\nwait 3.5");
            var zombie = GameObject.Find("Zombie").GetComponent<NavMeshAgent>();
            // The enemy's AI is switched off and its agent driven by hand at 1.5 m/s toward a
            // point 3 m along -z, so its movement depends only on game time.
            zombie.GetComponent<HDK_AIZombieStateMachine>().enabled = false;
            zombie.updatePosition = true;
            zombie.isStopped = false;
            zombie.speed = 1.5f;
            Vector3 from = zombie.transform.position;
            zombie.SetDestination(from + new Vector3(0, 0, -3));
            s.Run("wait 0.3\ntap ButtonPause");
            Vector3 at = zombie.transform.position;
            Assert.NotEqual(from, at);
            // While paused the message that follows a resume in the next test does not appear and
            // the enemy stays put.
            Assert.DoesNotContain("Something moves upstairs", s.Run("wait 3\nshow"));
            Assert.Equal(at, zombie.transform.position);
        }

        [Fact]
        public void TheMusicSliderSetsAndStoresTheVolumeAtOnce()
        {
            var s = new Session("House");
            s.Run("wait 4\ntap ButtonPause\nset MusicVolumeSlider 0.2");
            // The volume is applied and stored while still paused.
            Assert.Equal(0.2f, Director.AudioManager.Music.volume);
            Assert.Equal(0.2f, UserSettings.GetMusicVolume());
        }

        [Fact]
        public void ClosingResumesAndStoresAndAppliesTheLookSensitivity()
        {
            var s = new Session("House");
            s.Run("wait 4\ntap ButtonPause\nset MusicVolumeSlider 0.7\nset HorizontalLookSensitivitySlider 0\nset VerticalLookSensitivitySlider 0.6\ntap ButtonResume");
            Assert.Equal(1f, Time.timeScale);
            // Horizontal 0 is stored as 0.5 and vertical 0.6 as 30; the horizontal value also
            // reaches the input axis.
            Assert.Equal(new Vector2(0.5f, 30f), UserSettings.GetLookSensitivity());
            Assert.Equal(0.5f, ETCInput.GetAxisSensitivity("HorizontalLook"));
            Assert.Equal(0.7f, Director.AudioManager.Music.volume);
            Assert.Contains("TextMessage: \"Something moves upstairs\"", s.Run("wait 3\nshow"));

            // Cancel closes the view and restores time too.
            s.Run("tap ButtonPause\nwait 1\npress Cancel\nwait 0.1");
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.Find("PauseView"));
        }

        [Fact]
        public void MainMenuUnpausesAndLeavesAtOnce()
        {
            var s = new Session("House");
            s.Run("wait 4\ntap ButtonPause");
            Assert.Contains("[scene] StartScreen", s.Run("tap ButtonMainMenu\nwait 0.05"));
            // Leaving through the main menu resets the time scale to 1.
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void PauseMenuOpensTheGamepadViewOnlyWhenThePlayerMayPauseAndKeepsFocus()
        {
            var s = new Session("House", null, "--gamepad");
            // A PauseMenu press at 1 s is ignored.
            s.Run("wait 1\npress PauseMenu");
            Assert.Equal(1f, Time.timeScale);
            // Walks into the hiding spot and hides; a PauseMenu press right after is ignored.
            s.Run("wait 3\naxis Horizontal -1\nwait 0.5\naxis Horizontal 0\nwait 0.1\npress Hide\nwait 0.1\npress PauseMenu");
            Assert.True(Director.Player.IsHidden);
            Assert.Equal(1f, Time.timeScale);
            // 2.5 s later it opens with focus on the music slider; cleared focus is restored
            // within 0.1 s.
            s.Run("wait 2.5\npress PauseMenu\nwait 0.1");
            Assert.NotNull(GameObject.Find("NintendoPauseView"));
            Assert.Equal("MusicVolumeSlider", EventSystem.current.currentSelectedGameObject.name);
            EventSystem.current.SetSelectedGameObject(null);
            s.Run("wait 0.1");
            Assert.Equal("MusicVolumeSlider", EventSystem.current.currentSelectedGameObject.name);
            s.Run("press Cancel\nwait 0.1");

            // A paralyzed player can't open the view.
            Director.Player.Paralyze(Object.FindObjectOfType<Enemy>());
            s.Run("press PauseMenu");
            Assert.Null(GameObject.Find("NintendoPauseView"));
        }

        [Fact]
        public void TheGamepadViewStoresTheBoostsAndResetsToDefault()
        {
            var s = new Session("House", null, "--gamepad");
            // The boost slider reads x of the stored vector; the delay slider shows 0.5 as it was
            // not set.
            UserSettings.SetSensitivityBoost(new Vector2(4, 6));
            s.Run("wait 4\npress PauseMenu");
            Assert.Equal(new[] { 4f, 0.5f }, new[] { Slider("SensitivityBoost"), Slider("SensitivityBoostAfter") });
            Assert.Equal(10f, GameObject.Find("SensitivityBoost").GetComponent<UnityEngine.UI.Slider>().maxValue);
            s.Run("set SensitivityBoost 8\nset SensitivityBoostAfter 0.2\ntap ButtonResume");
            // Each slider writes x of its vector and keeps y.
            Assert.Equal(new Vector2(8, 6), UserSettings.GetSensitivityBoost());
            Assert.Equal(new Vector2(0.2f, 0.5f), UserSettings.GetSensitivityBoostAfter());
            // The horizontal assistant takes the new values on resume.
            var assistant = (SensitivityAssistant)SceneKit.Get(Object.FindObjectOfType<InputController>(), "m_HorizontalAssistant");
            Assert.Equal(8f, assistant.SensitivityBoost);
            Assert.Equal(0.2f, assistant.SensitivityBoostAfter);

            // Reset to default sets look 0.3, music 0.5, boost 3 and delay 0.5, stores the boost
            // as (3, 3) and updates the assistant.
            s.Run("press PauseMenu\nset MusicVolumeSlider 0.9\nset HorizontalLookSensitivity 1\ntap ButtonResetToDefault");
            Assert.Equal(new[] { 0.3f, 0.5f, 3f, 0.5f }, new[] { Slider("HorizontalLookSensitivity"), Slider("MusicVolumeSlider"), Slider("SensitivityBoost"), Slider("SensitivityBoostAfter") });
            Assert.Equal(new Vector2(3, 3), UserSettings.GetSensitivityBoost());
            Assert.Equal(3f, assistant.SensitivityBoost);
        }
    }
}
