/*
 * Checks the start flow from the menu into the House level, how the round places the player, enemy
 * and items at spawn points, and how input, crouching, footsteps and game modes behave. Tests
 * start a Session on either "StartScreen" or "House" and drive it with timed commands. Positions
 * and directions are compared with At, which allows 1 cm.
 */
using System.Linq;
using Game.Gameplay;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HouseTests
    {
        static Player Player { get { return Object.FindObjectOfType<Player>(); } }

        /// <summary>
        /// Also used on forward vectors, where 0.01 is a small angular tolerance for unit vectors.
        /// </summary>
        static bool At(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }

        [Fact]
        public void PlayFadesToTheLoadingScreenWhichStartsTheLevel()
        {
            var s = new Session("StartScreen");
            // 0.5 s into Play the menu music is fading (volume 0.4 to 0.6) and the black fade is
            // showing, with loading at 42 %. One second later House has loaded and the loading
            // screen object is gone.
            s.Run("wait 1.5\ntap ButtonNormal\ntap ButtonPlay\nwait 0.5");
            Assert.InRange(GameObject.Find("StartScreen").GetComponent<AudioSource>().volume, 0.4f, 0.6f);
            Assert.True(GameObject.Find("BlackFade").GetComponent<CanvasGroup>().alpha > 0f);
            Assert.Contains("TextLoading: \"42 %\"", s.Run("show"));
            string output = s.Run("wait 1\nshow");
            Assert.Contains("[scene] House", output);
            Assert.Contains("TextRespawn: \"You woke up again. Attempt 1\"", output);
            Assert.Null(Object.FindObjectOfType<HDK_LoadingScreen>());
            Assert.Equal("StartScreen", SceneKit.Get(Object.FindObjectOfType<GameScene>(), "m_StartScene"));
        }

        [Fact]
        public void OpenedDirectlyTheDirectorUsesItsOwnDifficultyAndMode()
        {
            // NotSet stands for opening House without the menu; the director must then use Normal
            // difficulty and Normal mode.
            UserSettings.GameMode = EGameMode.NotSet;
            var s = new Session("House");
            s.Run("wait 0.1");
            var director = Object.FindObjectOfType<GameplayDirector>();
            Assert.Equal(EDifficulty.Normal, director.Difficulty.Type);
            Assert.Equal(EGameMode.Normal, director.GameMode);
        }

        [Fact]
        public void RoundStartShowsTheAttemptThenSpawnsAndEnablesInput()
        {
            var s = new Session("House");
            // Timeline from scene load: the attempt text at 0.5 s, the ad by 2.1 s, movement still
            // off at 3.4 s, and by 4.2 s input is on, the text is gone and the basic controls are
            // shown.
            Assert.Contains("TextRespawn: \"You woke up again. Attempt 1\"", s.Run("wait 0.5\nshow"));
            Assert.Contains("[log] ad shown", s.Run("wait 1.6"));
            var input = Object.FindObjectOfType<InputController>();
            s.Run("wait 1.3");
            Assert.False(input.IsMovementControlEnabled);
            string screen = s.Run("wait 0.8\nshow");
            Assert.True(input.IsMovementControlEnabled && input.IsLookControlEnabled);
            Assert.DoesNotContain("TextRespawn", screen);
            foreach (string control in new[] { "ImageBasic: image", "ButtonCrouch: button", "ButtonPause: button" })
                Assert.Contains(control, screen);

            // The player must match a player spawn point in both position and facing, and the
            // Zombie must be at an enemy spawn point.
            Assert.Contains(Object.FindObjectsOfType<PlayerSpawnPoint>(), p => At(p.Position, Player.Position) && At(p.Forward, Player.Forward));
            Assert.Contains(Object.FindObjectsOfType<EnemySpawnPoint>(), p => At(p.Position, GameObject.Find("Zombie").transform.position));
            var points = Object.FindObjectsOfType<ItemSpawnPoint>();
            Vector3 key = GameObject.Find("Key").transform.position, hammer = GameObject.Find("Hammer").transform.position;
            Vector3 teddy = GameObject.Find("Teddy").transform.position;
            // The key must sit at a KeySpot, and the hammer and teddy at two different ItemSpots;
            // the vase is always placed at the fixed position checked below.
            Assert.Contains(points, p => p.name == "KeySpot" && At(p.Position, key));
            Assert.Contains(points, p => p.name == "ItemSpot" && At(p.Position, hammer));
            Assert.Contains(points, p => p.name == "ItemSpot" && At(p.Position, teddy));
            Assert.False(At(hammer, teddy));
            Assert.True(At(new Vector3(-5.5f, 0.1f, 5.5f), GameObject.Find("Vase").transform.position));
        }

        [Fact]
        public void OnEasyTheEnemyIsNotSpawned()
        {
            var s = new Session("StartScreen");
            // Dropdown index 0 selects Easy, and on Easy no Zombie exists after 3 s.
            s.Run("wait 0.5\ntap ButtonNormal\nset DropdownDifficulty 0\ntap ButtonPlay\nwait 3");
            Assert.Equal(EDifficulty.Easy, Object.FindObjectOfType<GameplayDirector>().Difficulty.Type);
            Assert.Null(GameObject.Find("Zombie"));
        }

        [Fact]
        public void TheStickWalksAndTheLookPadTurnsOnlyOnceInputIsEnabled()
        {
            var s = new Session("House");
            UserSettings.SetLookSensitivity(new Vector2(30, 20));
            // The move and look inputs at 2.5 s fall before input is enabled, so at 3.3 s the
            // player is still at its spawn point with its spawn facing.
            s.Run("wait 2.5\nmove 0 1\nlook 1 1\nwait 0.8\nmove 0 0");
            Assert.Contains(Object.FindObjectsOfType<PlayerSpawnPoint>(), p => At(p.Position, Player.Position) && At(p.Forward, Player.Forward));

            Vector3 from = Player.Position;
            s.Run("wait 0.5\nmove 0 1\nwait 0.5\nmove 0 0");
            // Walking for 0.5 s once input is on moves the player 2 m north, a speed of 4 m/s.
            Assert.True(At(from + new Vector3(0, 0, 2), Player.Position));
            s.Run("look 1 0\nlook 0 1");
            // With the sensitivity set to (30, 20), one look step turns the body 30° in yaw and
            // pitches the camera's parent to 340, which is -20.
            Assert.Equal(30f, Player.transform.eulerAngles.y, 1);
            Assert.Equal(340f, Player.Camera.transform.parent.localEulerAngles.x, 1);
        }

        [Fact]
        public void CrouchingLowersTheControllerAndALowCeilingKeepsThePlayerDown()
        {
            var s = new Session("House");
            s.Run("wait 4\ntap ButtonCrouch\nwait 0.2");
            // Crouching halves the controller from 1.8 to 0.9 and swaps the crouch icon for the
            // stand icon.
            Assert.Equal(0.9f, Player.CharacterController.height);
            Assert.Null(GameObject.Find("ImageCrouch"));
            Assert.NotNull(GameObject.Find("ImageStand"));

            Vector3 from = Player.Position;
            // Crouched, 2 s of walking covers 4 m and reaches a low ceiling, where the crouch
            // button is hidden and CanStand is false.
            Assert.DoesNotContain("ButtonCrouch", s.Run("move 0 1\nwait 2\nmove 0 0\nwait 0.3\nshow"));
            Assert.True(At(from + new Vector3(0, 0, 4), Player.Position));
            Assert.False(Player.CanStand);

            s.Run("move 0 -1\nwait 1.5\nmove 0 0\nwait 0.3\ntap ButtonCrouch\nwait 0.1");
            Assert.Equal(1.8f, Player.CharacterController.height);
            Assert.Equal(0.9f, Player.Position.y, 3);
            // Standing again restores height 1.8 with y 0.9. Each step north and then south must
            // move 0.8 m, and the player is crouched and stood up again between steps.
            foreach (int step in new[] { 1, -1 })
            {
                from = Player.Position;
                s.Run($"move 0 {step}\nwait 0.1\nmove 0 0");
                Assert.True(At(from + new Vector3(0, 0, 0.8f * step), Player.Position));
                s.Run("tap ButtonCrouch\nwait 0.3\ntap ButtonCrouch\nwait 0.1");
            }
        }

        [Fact]
        public void WalkingBobsTheHeadPlaysTheFloorsFootstepsAndAnimatesTheModel()
        {
            var s = new Session("House");
            s.Run("wait 4\nmove 0 1\nwait 0.3");
            var bob = Object.FindObjectOfType<HeadBobController>();
            var model = GameObject.Find("FPVModel").GetComponent<Animator>();
            Assert.Equal(HeadBobController.PlayerState.Walking, bob._PlayerState);
            Assert.True(model.GetBool("IsWalking"));

            string steps = s.Run("wait 0.5\nmove 0 0\nwait 0.2");
            // The clip name is built from the tag of the floor below the player, so a floor tagged
            // T expects "TStep".
            Physics.Raycast(Player.Position, Vector3.down, out RaycastHit floor);
            Assert.Contains("[audio] Player: one-shot " + floor.collider.tag + "Step", steps);
            Assert.Equal(HeadBobController.PlayerState.Idle, bob._PlayerState);
            Assert.False(model.GetBool("IsWalking"));
            // Footstep volume is 0.6 when walking upright and 0.05 when crouched.
            Assert.Equal(0.6f, Player.AudioSource.volume);

            s.Run("tap ButtonCrouch\nmove 0 1\nwait 1.2");
            Assert.Equal(0.05f, Player.AudioSource.volume);
        }

        [Fact]
        public void DarkModePlaysWithTheButcher()
        {
            var s = new Session("StartScreen");
            s.Run("wait 0.5\ntap ButtonDark\ntap ButtonPlay\nwait 3");
            // In dark mode the Butcher takes an enemy spawn point and no Zombie exists.
            Assert.Contains(Object.FindObjectsOfType<EnemySpawnPoint>(), p => At(p.Position, GameObject.Find("Butcher").transform.position));
            Assert.Null(GameObject.Find("Zombie"));
        }
    }
}
