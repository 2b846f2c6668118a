/*
 * Checks the gamepad front end and gamepad play: the title, mode and difficulty selection, the
 * loading screen into House, the level's wait for Submit and its return to the start scene,
 * on-screen hints, and the SensitivityAssistant that speeds up held look input. Menu tests drive a
 * session with Submit, Cancel, axis and button commands and read focus from the EventSystem. The
 * assistant tests call GetValue directly, so each assertion depends on the calls made before it on
 * the same instance.
 */
using System.Linq;
using Game.Gameplay;
using Game.Settings;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Game.Tests
{
    public class NintendoTests
    {
        /// <summary>
        /// Throws when nothing has focus, which fails the test.
        /// </summary>
        static string Selected() { return EventSystem.current.currentSelectedGameObject.name; }

        /// <summary>
        /// Reaches the difficulty screen: Submit opens mode selection, the mode's own button picks
        /// it, and 2.4 s cover its attack and the change of screen; mode is Normal or Dark, joined
        /// into the button name.
        /// </summary>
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
            // A Submit at 0.1 s is too early: the start button remains.
            Assert.Contains("[audio] NintendoStartScreen: play MenuMusic loop", s.Run("wait 0.1\npress Submit"));
            Assert.NotNull(GameObject.Find("ButtonStart"));
            // The music is still fading in, so its volume is low.
            Assert.InRange(GameObject.Find("NintendoStartScreen").GetComponent<AudioSource>().volume, 0.1f, 0.2f);
            // Cancel on the title does nothing and prints nothing.
            Assert.Equal("", s.Run("wait 0.2\npress Cancel"));
            Assert.Equal("[audio] Frontend: one-shot Click", s.Run("press Submit"));
            Assert.Null(GameObject.Find("ButtonStart"));
            // Focus lands on the Normal mode button.
            Assert.Equal("ButtonNormal", Selected());
        }

        [Fact]
        public void ModeDpadSelectsAndAModeAttacksThenOpensTheDifficultyUnlessCancelledBefore()
        {
            var s = new Session("NintendoStartScene");
            // DpadX moves focus between the mode buttons.
            s.Run("wait 0.3\npress Submit\nwait 0.3\naxis DpadX 1\nwait 0.1");
            Assert.Equal("ButtonDark", Selected());
            // Back to Normal, out to the title and in again: focus is on Normal after reopening.
            s.Run("axis DpadX -1\nwait 0.1\naxis DpadX 0\npress Cancel\nwait 0.3\npress Submit\nwait 0.3");
            Assert.Equal("ButtonNormal", Selected());
            // Cancel 0.1 s after choosing Dark does not undo it: the attack plays and Dark is
            // stored.
            Assert.Contains("[audio] Frontend: one-shot DarkAttack", s.Run("press DarkMode\nwait 0.1\npress Cancel"));
            var dark = GameObject.Find("CharacterDark").GetComponent<Animator>();
            Assert.Equal(2, dark.GetInteger("Attack"));
            Assert.Equal(EGameMode.Dark, UserSettings.GameMode);
            s.Run("wait 2");
            // After 2 s the attack is reset and focus is on the Hard toggle of the difficulty
            // screen.
            Assert.Equal(0, dark.GetInteger("Attack"));
            Assert.Equal("ToggleHard", Selected());

            s.Run("wait 0.3\npress Cancel\nwait 0.3");
            // Tapping the Normal button also picks the mode and prints the activity call; 2.1 s
            // later focus is on the Normal toggle.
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
            // A touch down alone changes the toggle: sound, description and stored difficulty
            // follow, and Normal switches off.
            string screen = s.Run("touch ToggleEasy down\nwait 0.1\nshow");
            Assert.Contains("[audio] Frontend: one-shot Toggle", screen);
            Assert.Contains("TextDescription: \"The enemy is slow and forgets you quickly\\n\\n\\n Plenty of time to hide\\n\\n\\n\"", screen);
            Assert.Contains("ToggleNormal: off", screen);
            Assert.Equal(EDifficulty.Easy, UserSettings.GetDifficulty());
            // On this screen Hide flips the extra-locks setting.
            s.Run("press Hide");
            Assert.True(UserSettings.GetExtraLocks());
            s.Run("press Cancel");
            Assert.Equal("ButtonNormal", Selected());
        }

        [Fact]
        public void SubmitCallsTheActivityAndTheLoadingScreenShowsProgressAndLoadsHouse()
        {
            var s = Difficulty("Dark");
            // Submit starts loading; at 0.3 s the status shows a percentage, and after a Space key
            // press and 0.8 s House is loaded with no error line.
            string output = s.Run("press Submit\nwait 0.3\nshow\nkey Space\nwait 0.8");
            Assert.DoesNotContain("[error]", output);
            Assert.Contains("currentActivity.ShowPause()", output);
            Assert.Contains("TextStatus: \"27 %\"", output);
            Assert.Contains("[scene] House", output);
        }

        [Fact]
        public void TheLoadedLevelWaitsForSubmitAndReturnsToTheStartSceneWhenItEnds()
        {
            var s = Difficulty("Normal");
            // After loading the level waits: the start prompt shows and no respawn text, even a
            // second later.
            string loaded = s.Run("press Submit\nwait 1.1\nshow");
            Assert.Contains("TextPressToStart: \"Press to start\"", loaded);
            Assert.DoesNotContain("TextRespawn", loaded);
            // The level's start-scene field, read by reflection, names this start scene.
            Assert.Equal("NintendoStartScene", SceneKit.Get(Object.FindObjectOfType<GameScene>(), "m_StartScene"));
            Assert.DoesNotContain("TextRespawn", s.Run("wait 1\nshow"));
            string started = s.Run("press Submit\nwait 0.1\nshow");
            Assert.Contains("TextRespawn: \"You woke up again. Attempt 1\"", started);
            Assert.DoesNotContain("TextPressToStart", started);
            // After 4 s of play, the pause menu's main-menu button returns to this scene.
            Assert.Contains("[scene] NintendoStartScene", s.Run("wait 4\npress PauseMenu\nwait 0.1\ntap ButtonMainMenu\nwait 0.05"));
        }

        static Player Player { get { return Object.FindObjectOfType<Player>(); } }

        /// <summary>
        /// First output line mentioning HintText, or null when no hint shows.
        /// </summary>
        static string Hint(Session s) { return s.Run("wait 0.1\nshow").Split('\n').FirstOrDefault(l => l.Contains("HintText")); }

        [Fact]
        public void GamepadPlayShowsHintsCrouchesInTheZoneHidesAndLooksThroughTheAssistant()
        {
            var s = new Session("House", null, "--gamepad");
            s.Run("wait 4");
            Assert.Null(Hint(s));
            s.Run("axis Horizontal -1");
            // Walks west for at most 3 s until x passes -4.9, into the hiding spot's zone.
            for (int i = 0; i < 30 && Player.Position.x > -4.9f; i++)
                s.Run("wait 0.1");
            s.Run("axis Horizontal 0");
            Assert.Equal("  HintText: \"Hide\"", Hint(s));
            s.Run("press Hide\nwait 3");
            Assert.Equal("  HintText: \"Leave\"", Hint(s));
            Assert.True(Player.IsHidden);
            // Leaves the hiding spot, then walks back east out of the zone.
            s.Run("press Hide\nwait 3\naxis Horizontal 1\nwait 0.45\naxis Horizontal 0");
            Assert.Null(Hint(s));

            s.Run("axis Vertical 1\nwait 0.4\naxis Vertical 0");
            Assert.Equal("  HintText: \"Crouch\"", Hint(s));
            int enters = 0;
            // Counts zone-enter messages while the enemy is moved into the crouch zone and back;
            // the count stays zero, so the enemy raises none.
            Messages.Subscribe(MessageID.Hint.ZoneEnter, this, (sender, data) => enters++);
            var zombie = Object.FindObjectOfType<Enemy>();
            Vector3 spawn = zombie.Position;
            zombie.TeleportTo(new Vector3(-2.2f, 0, -0.2f));
            s.Run("wait 0.1");
            zombie.TeleportTo(spawn);
            Assert.Equal(0, enters);
            s.Run("press Crouch");
            Assert.Equal("  HintText: \"Stand up\"", Hint(s));
            Assert.True(Player.IsCrouching);
            s.Run("press Crouch\naxis Vertical -1\nwait 0.3\naxis Vertical 0");
            Assert.Null(Hint(s));
            Assert.DoesNotContain("ButtonCrouch", s.Run("show"));

            float[] turns = new float[3];
            foreach (int i in new[] { 0, 1, 2 })
            {
                float from = Player.transform.eulerAngles.y;
                // The third hold starts after 0.1 s of zero input, which drops the boost.
                s.Run(i == 2 ? "axis LookX 0\nwait 0.1\naxis LookX 1\nwait 0.5" : "axis LookX 1\nwait 0.5");
                turns[i] = Mathf.DeltaAngle(from, Player.transform.eulerAngles.y);
            }
            // Without release the second half second turns 13.5 degrees against 7.5 for the first,
            // as the boost builds; the third matches the first.
            Assert.Equal(7.5f, turns[0], 0.6f);
            Assert.Equal(13.5f, turns[1], 0.1f);
            Assert.Equal(turns[0], turns[2], 0.6f);
        }

        /// <summary>
        /// Boost starts past input 0.9, after 0.5 s, and grows 3 per second.
        /// </summary>
        static SensitivityAssistant Assistant(float maxOutput)
        {
            var settings = new SensitivityAssistantSettings { SpeedBoostAt = 0.9f, MaxOutput = maxOutput };
            return new SensitivityAssistant(settings) { SensitivityBoost = 3f, SensitivityBoostAfter = 0.5f };
        }

        [Fact]
        public void TheBoostGrowsOnlyPastTheThresholdAfterTheDelayAndDropsOnRelease()
        {
            var assistant = Assistant(500f);
            // -0.8 is below the threshold: 15 × 0.8 = 12, positive although the input is negative.
            Assert.Equal(12f, assistant.GetValue(15f, -0.8f, 1f), 4);
            // At full input in 0.25 s steps the expected factors are 1, 1.75 and 2.5, growing 0.75
            // per step, i.e. 3 per second; -1 is past the threshold as well.
            Assert.Equal(15f, assistant.GetValue(15f, 1f, 0.25f));
            Assert.Equal(15f * 1.75f, assistant.GetValue(15f, 1f, 0.25f));
            Assert.Equal(15f * 2.5f, assistant.GetValue(15f, -1f, 0.25f));
            // Zero input gives zero and resets the boost, so the next full input is unboosted
            // again.
            Assert.Equal(0f, assistant.GetValue(15f, 0f, 0.25f));
            Assert.Equal(15f, assistant.GetValue(15f, 1f, 0.25f));
        }

        [Fact]
        public void TheOutputIsCappedAtTheMaximumUnlessTheMaximumIsZero()
        {
            // 15 × 1.5 = 22.5 is capped at 20; a maximum of 0 leaves it uncapped.
            Assert.Equal(20f, Assistant(20f).GetValue(15f, 1.5f, 0f));
            Assert.Equal(22.5f, Assistant(0f).GetValue(15f, 1.5f, 0f));
        }
    }
}
