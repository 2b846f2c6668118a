/*
 * Drives the Sandbox and start scenes through Session command scripts and checks what results: the
 * character motor's walking, platform riding and jump physics, the fly camera, the examine
 * rotation, logged audio sources, decal placement and the start screens' buttons. Each test builds
 * a fresh Session, feeds it lines such as axis, wait, hold, tap or press, and then reads scene
 * objects found by name or the printed output that Run returns.
 */
using ch.sycoforge.Decal;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class SandboxTests
    {
        /// <summary>
        /// Assumes the named object exists, because GameObject.Find returns null otherwise and
        /// reading transform then throws.
        /// </summary>
        static Transform Find(string name) { return GameObject.Find(name).transform; }

        [Fact]
        public void CapsuleWalksWhereItFacesRidesThePlatformAndJumpsOff()
        {
            var s = new Session("Sandbox");
            Transform capsule = Find("Capsule"), platform = Find("Platform");
            // At a yaw of 90 degrees the capsule's forward is +x, so walking forward changes only
            // x, which the exact Vector3 comparison below depends on.
            capsule.rotation = Quaternion.Euler(0, 90, 0);
            s.Run("axis Vertical 0.5\nwait 1");
            Assert.Equal(new Vector3(0.725f, 0, 0), capsule.position);
            s.Run("axis Vertical 1\nwait 1.2\naxis Vertical 0\nwait 0.1");
            var motor = capsule.GetComponent<CharacterMotor>();
            Assert.Same(platform, motor.movingPlatform.activePlatform);
            float offset = capsule.position.x - platform.position.x;
            s.Run("wait 1");
            // To three decimals the capsule keeps its x offset from the platform while it rides,
            // and it stays at a height of 0.25.
            Assert.Equal(offset, capsule.position.x - platform.position.x, 3);
            Assert.Equal(0.25f, capsule.position.y, 3);

            s.Run("press Jump\nwait 0.1");
            Assert.Null(motor.movingPlatform.activePlatform);
            float x = capsule.position.x;
            s.Run("wait 0.4");
            // The x position holds for 0.4 seconds after the jump, so no platform motion is
            // carried into the air.
            Assert.Equal(x, capsule.position.x, 3);
            float fall = motor.movement.velocity.y;
            Assert.True(fall < 0);
            s.Run("wait " + Engine.FrameTime);
            // One frame later the expected vertical speed is the previous one scaled by 1 + 20/64
            // = 1.3125, minus 10 times the frame time. With fall = -2 that is -2.625 - 10 *
            // FrameTime.
            Assert.Equal(fall * (1 + 20f / 64) - 10 * Engine.FrameTime, motor.movement.velocity.y, 3);
        }

        [Fact]
        public void FlyCameraTurnsWhileTheRightButtonIsHeldAndMovesAtTenAlongItsAxes()
        {
            var s = new Session("Sandbox");
            Transform camera = Find("FlyCamera");
            // Mouse X stays at 3 for 2 seconds, but the right button is held for only 1 of them,
            // so the 90 degree yaw below comes from that held second alone.
            s.Run("axis Mouse X 3\nwait 0.5\nmouse 1 down\nwait 1\nmouse 1 up\nwait 0.5\naxis Mouse X 0");
            Assert.Equal(90f, camera.eulerAngles.y, 2);
            s.Run("hold W\nwait 1\nrelease W\nhold A\nwait 0.5\nrelease A");
            // After the turn, W moves along +x. The exact position reflects 1 second of W and 0.5
            // seconds of A at 10 units a second.
            Assert.Equal(new Vector3(10, 2, 0), camera.position);
        }

        [Fact]
        public void ExamineTurnsTheTargetWithPitchClampedToAFullTurn()
        {
            var s = new Session("Sandbox");
            s.Run("axis Mouse X 2\naxis Mouse Y 30\nwait 1");
            Component examine = GameObject.Find("Examine").GetComponent<HDK_ExamineRotation>();
            // The value read through SceneKit.Get stops at 360 while Mouse Y is held at 30 for a
            // second.
            Assert.Equal(360f, (float)SceneKit.Get(examine, "rooty"));
            // Mouse X at 2 over the same second leaves the target at a yaw of 60 degrees.
            Assert.Equal(60f, Find("Relic").eulerAngles.y, 2);
        }

        [Fact]
        public void ReleasingATheDetectiveListsThePlayingSourcesAndBreaks()
        {
            var s = new Session("Sandbox");
            string output = s.Run("hold A\nwait 0.1\nrelease A\nwait 0.1");
            // Holding and then releasing A makes the scene log each playing source, then a divider
            // line and then a break marker, in that order.
            Assert.Contains("[log] Radio is playing RadioHum\n[log] Clock is playing ClockHum\n[log] ---------------------------\n[break]", output);
        }

        [Fact]
        public void ClickingTheMapButtonLoadsTheSceneOfItsName()
        {
            var s = new Session("Sandbox");
            Assert.StartsWith("[scene] StartScreen", s.Run("tap StartScreen"));
        }

        [Fact]
        public void SubventPlacesDecalsAtItsChildrenAndTheVacuumAddsThenPushesThem()
        {
            var s = new Session("Sandbox");
            string output = s.Run("wait 0.1");
            Assert.Null(GameObject.Find("Splats"));
            // The first 0.1 seconds place two decals at the children's positions with their
            // scales. The index groups accept any number from 0 to 12.
            Assert.Matches(@"\[log\] decal (\d|1[0-2]) at \(8\.00, 0\.01, 8\.00\) scale 0\.5\n\[log\] decal (\d|1[0-2]) at \(9\.00, 0\.01, 8\.00\) scale 1\.5", output);
            output = s.Run("wait 0.2");
            // The output must open with exactly this run of count lines and the two decal lines at
            // y = 0.5.
            Assert.StartsWith("[log] 2\n[log] 2\n[log] 2\n[log] 0\n[log] decal 0 at (-8.00, 0.50, -8.00) scale 1\n[log] decal 0 at (-7.00, 0.50, -8.00) scale 1\n[log] 2", output);
            DecalDeformable floor = GameObject.Find("FloorDecals").GetComponent<DecalSystem>().Deformable;
            // The floor's deformable ends up affected by both decals.
            Assert.Equal(2, floor.AffectingDecalCount());
        }

        [Fact]
        public void StartScreensAdCallsTheActivityStartPlaysTheSelectSoundAndQuitEndsTheHost()
        {
            var s = new Session("StartScreen");
            string output = s.Run("wait 0.1\ntap ButtonAD\ntap ButtonQuit");
            // The ad button shows up as a call on the activity in the printed output.
            Assert.Contains("currentActivity.ShowPause()", output);
            Assert.EndsWith("[quit]", output);
            Assert.True(s.Host.Quit);

            // In a second start scene, Start ends on the Select one-shot, and Quit prints only the
            // Click one-shot and the quit marker.
            var gamepad = new Session("NintendoStartScene");
            Assert.EndsWith("one-shot Select", gamepad.Run("wait 0.1\ntap ButtonStart"));
            Assert.Equal("[audio] Frontend: one-shot Click\n[quit]", gamepad.Run("tap ButtonQuit"));
            Assert.True(gamepad.Host.Quit);
        }
    }
}
