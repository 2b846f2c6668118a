/*
 * Checks the wardrobe hiding place: when its control is shown, how hiding moves the camera into
 * the place's holder and blocks movement, how leaving puts the view back, a scare linked to the
 * place, and how hiding interacts with traps. Player, Wardrobe and Input are searched for in the
 * scene on every access. AtTheWardrobe waits out the round start and walks the player into the
 * place's area. Controls are checked by searching the "show" text, where visible ones appear as
 * "Name: button" or "Name: image".
 */
using Game.Gameplay;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class HidingTests
    {
        static Player Player { get { return Object.FindObjectOfType<Player>(); } }
        static HidingPlace Wardrobe { get { return Object.FindObjectOfType<HidingPlace>(); } }
        static InputController Input { get { return Object.FindObjectOfType<InputController>(); } }

        /// <summary>Walks west along the hall's south side from the spawn point into the wardrobe's area, or until stopped.</summary>
        static void WalkToTheWardrobe(Session s)
        {
            s.Run("move -1 0");
            // The loop stops once x reaches -4.9 or after 30 steps of 0.1 s, so a player held by a
            // trap or a wall still ends the walk within about 3 s.
            for (int i = 0; i < 30 && Player.Position.x > -4.9f; i++)
                s.Run("wait 0.1");
            s.Run("move 0 0\nwait 0.1");
        }

        static Session AtTheWardrobe()
        {
            var s = new Session("House");
            s.Run("wait 4");
            WalkToTheWardrobe(s);
            return s;
        }

        [Fact]
        public void WalkingIntoTheAreaShowsTheHideControlAndWalkingOutHidesIt()
        {
            var s = AtTheWardrobe();
            string screen = s.Run("show");
            Assert.Contains("ButtonHide: button", screen);
            Assert.Contains("ImageHide: image", screen);
            // Stepping east for 0.5 s leaves the area, and the hide button disappears from the
            // screen.
            Assert.DoesNotContain("ButtonHide", s.Run("move 1 0\nwait 0.5\nmove 0 0\nwait 0.1\nshow"));
        }

        [Fact]
        public void HidingMovesTheViewIntoTheHolderStopsThePlayerAndHidesTheOtherControls()
        {
            var s = AtTheWardrobe();
            Vector3 at = Player.Position;
            // The 2.1 s wait covers the move into the holder before IsHidden and the camera's
            // parent are checked.
            s.Run("tap ButtonHide\nwait 2.1");
            Assert.True(Player.IsHidden);
            Assert.Same(Wardrobe.CameraHolder, Player.Camera.transform.parent);
            Assert.Equal(Wardrobe.CameraHolder.position, Player.Camera.transform.position);
            Assert.False(Input.IsMovementControlEnabled);
            Assert.Null(GameObject.Find("FPVModel"));
            string screen = s.Run("move 0 1\nwait 0.3\nmove 0 0\nshow");
            // The movement input given while hidden must leave the player's position exactly
            // unchanged.
            Assert.Equal(at, Player.Position);
            foreach (string shown in new[] { "ButtonHide: button", "ImageUnhide: image", "ButtonPause: button" })
                Assert.Contains(shown, screen);
            foreach (string hidden in new[] { "ImageHide", "ButtonCrouch", "ImageBasic" })
                Assert.DoesNotContain(hidden, screen);
        }

        [Fact]
        public void LeavingPutsTheViewBackRestoresTheAnglesAndTheControls()
        {
            var s = AtTheWardrobe();
            Quaternion holder = Wardrobe.CameraHolder.localRotation;
            // Looking before hiding tilts the player's own view, and looking while hidden turns
            // the holder; leaving must undo both, setting the pitch x back to 0 and restoring the
            // holder's original rotation.
            s.Run("look 0 1\ntap ButtonHide\nwait 2.1\nlook 1 0");
            Assert.NotEqual(holder, Wardrobe.CameraHolder.localRotation);
            string screen = s.Run("tap ButtonHide\nwait 0.1\nshow");
            Assert.False(Player.IsHidden);
            Transform view = Player.Camera.transform;
            Assert.Same(Player.transform, view.parent.parent);
            Assert.Equal(Vector3.zero, view.localPosition);
            Assert.Equal(0f, view.parent.localRotation.x);
            Assert.Equal(holder, Wardrobe.CameraHolder.localRotation);
            Assert.NotNull(GameObject.Find("FPVModel"));
            foreach (string shown in new[] { "ButtonHide: button", "ImageHide: image", "ButtonCrouch: button", "ImageBasic: image" })
                Assert.Contains(shown, screen);
            Assert.True(Input.IsMovementControlEnabled);
        }

        [Fact]
        public void HidingAndLeavingAtOnceLeavesAUseButtonThatDoesNothing()
        {
            var s = new Session("House");
            // This walks west, turns, and hides and leaves once to reach a settled state. The next
            // line taps hide and leave only 0.034 s apart, after which a use button remains and
            // tapping it must log no error.
            s.Run("wait 4\nmove -1 0\nwait 0.5\nmove 0 0\nlook -3 0\nwait 0.3\ntap ButtonHide\nwait 2.2\ntap ButtonHide\nwait 0.5");
            Assert.Contains("ButtonUse: button", s.Run("tap ButtonHide\nwait 0.034\ntap ButtonHide\nwait 0.04\nshow"));
            Assert.DoesNotContain("[error]", s.Run("tap ButtonUse"));
        }

        [Fact]
        public void TheLinkedScareRunsOnHidingAndHoldsThePlayerInsideUntilItEnds()
        {
            var s = AtTheWardrobe();
            // The first press plays the linked scare sounds and locks the place: CanLeave is false
            // and the hide button is gone. Another press still completes the hide, and after about
            // 2 s the whisper plays, the button returns and leaving works again.
            string output = s.Run("press Hide\nwait 0.1");
            Assert.Contains("[audio] Scary: one-shot DoorCreak", output);
            Assert.Contains("[audio] WardrobeScare: one-shot Knock", output);
            Assert.False(Wardrobe.CanLeave);
            Assert.Null(GameObject.Find("ButtonHide"));
            s.Run("press Hide\nwait 0.1");
            Assert.True(Player.IsHidden);
            Assert.Contains("[audio] WardrobeScare: one-shot Whisper", s.Run("wait 1.9"));
            Assert.NotNull(GameObject.Find("ButtonHide"));
            s.Run("press Hide\nwait 0.1");
            Assert.False(Player.IsHidden);
        }

        [Fact]
        public void TheHideControlStaysPassiveWhileThePlayerIsInATrap()
        {
            var s = new Session("House");
            s.Run("wait 4");
            // The trap is placed on the walking path at x -5.2, so the walk ends with the player
            // caught inside the place's area.
            Object.FindObjectOfType<TrapsManager>().SpawnTrap(new Vector3(-5.2f, 0.1f, -5));
            WalkToTheWardrobe(s);
            Assert.True(Player.IsInsideTrap);
            Assert.Same(Player, Wardrobe.Player);
            Assert.DoesNotContain("ButtonHide", s.Run("press Hide\nwait 0.1\nshow"));
            Assert.False(Player.IsHidden);
            // Holding the escape control for 3.2 s frees the player, after which the hide button
            // shows again.
            s.Run("touch HUDTrapEscapeControl down\nwait 3.2");
            Assert.False(Player.IsInsideTrap);
            Assert.Contains("ButtonHide: button", s.Run("show"));

            s.Run("press Hide\nwait 2.1");
            Assert.True(Player.IsHidden);
            // A trap spawned and then deactivated at the hidden player's spot must not catch it,
            // and movement stays disabled because the player is still hidden.
            Trap hiddenIn = Object.FindObjectOfType<TrapsManager>().SpawnTrap(new Vector3(Player.Position.x, 0.1f, Player.Position.z));
            s.Run("wait 0.1");
            hiddenIn.Deactivate();
            s.Run("wait 0.1");
            Assert.False(Player.IsInsideTrap || Input.IsMovementControlEnabled);
        }
    }
}
