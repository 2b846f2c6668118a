/*
 * Drives the House scene through a scripted Session and checks how aiming, tapping and pressing
 * reach interactive objects: prompts, doors, the locked door, blockers, carried items, item
 * spawning, the extra-lock props and the way out. Each test builds its own session, waits for the
 * level to come up, then mostly places the player by writing transforms through Aim instead of
 * walking, so every check follows the position and view set just before it. Run output is searched
 * for audio, scene and screen lines, and object state is read back through Unity components or
 * reflection.
 */
using System.Collections.Generic;
using Game.Gameplay;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class InteractionTests
    {
        /// <summary>
        /// Looked up with FindObjectOfType on every access rather than cached, so it follows
        /// whichever scene a test has loaded last.
        /// </summary>
        static Player Player { get { return Object.FindObjectOfType<Player>(); } }

        /// <summary>
        /// GameObject.Find returns null for a missing or inactive name, so a misspelt object makes
        /// GetComponent throw and fails the test at once.
        /// </summary>
        static T Find<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

        /// <summary>
        /// The default four-second wait lets the level start before the test aims or presses
        /// anything; tests that only need the objects present pass a shorter wait.
        /// </summary>
        static Session House(string commands = "wait 4")
        {
            var s = new Session("House");
            s.Run(commands);
            return s;
        }

        /// <summary>Stands the player at x, z with the camera looking at the named object (or point).</summary>
        static void Aim(float x, float z, string name, Vector3 offset = default(Vector3))
        {
            // The position is set first so the direction below is measured from the camera at its
            // new place; 0.9 is the height used for every aim.
            Player.transform.position = new Vector3(x, 0.9f, z);
            // Vector from the camera to the aim point; offset moves that point, e.g. onto an item
            // lying on the drawer or the upper half of the cupboard.
            Vector3 d = GameObject.Find(name).transform.position + offset - Player.Camera.transform.position;
            // Yaw turns the whole body: Atan2(x, z) is the heading measured from +Z, so d = (1, 0,
            // 1) gives 45 degrees.
            Player.transform.rotation = Quaternion.Euler(0, Mathf.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
            // Pitch goes on the camera's parent only and is negated because a positive X rotation
            // tilts the view down; a point 1 m up and 1 m away horizontally gives -45 degrees,
            // looking up.
            Player.Camera.transform.parent.localRotation = Quaternion.Euler(-Mathf.Atan2(d.y, new Vector2(d.x, d.z).magnitude) * Mathf.Rad2Deg, 0, 0);
        }

        [Fact]
        public void AimingShowsThePromptAndLookingAwayOrWalkingOffHidesIt()
        {
            var s = House();
            Aim(-5, -4, "Door");
            // Every aim is followed by a 0.6 s wait before the prompt is read or used.
            string screen = s.Run("wait 0.6\nshow");
            foreach (string line in new[] { "ImageInteraction: image", "ButtonUse: button", "ImageUse: image", "TextItemName: \"Closet door\"" })
                Assert.Contains(line, screen);
            // Turning the view with look is enough to clear the prompt.
            Assert.DoesNotContain("ImageInteraction", s.Run("look 6 0\nwait 0.2\nshow"));

            // The teddy is put on the drawer so the offset aim below hits it first; the prompt
            // then names the item, not the drawer.
            GameObject.Find("Teddy").transform.position = new Vector3(5.75f, 1.25f, -4);
            Aim(4.5f, -4, "Drawer", new Vector3(-0.15f, 0.05f, 0));
            Assert.Contains("TextItemName: \"Teddy bear\"", s.Run("wait 0.6\nshow"));
            // Backing away for 0.6 s without turning takes the player out of reach, so the use
            // button goes.
            Assert.DoesNotContain("ButtonUse", s.Run("move 0 -1\nwait 0.6\nmove 0 0\nwait 0.2\nshow"));
        }

        [Fact]
        public void TheDoorOpensAndClosesAndASecondTapSoonAfterIsIgnored()
        {
            var s = House();
            var door = Find<Animator>("Door");
            Aim(-5, -4, "Door");
            // Pressing Interact and tapping ButtonUse do the same thing; the first use opens the
            // door and sets its open flag.
            Assert.Contains("[audio] Door: one-shot DoorOpen", s.Run("wait 0.6\npress Interact"));
            Assert.True(door.GetBool("open"));
            // The two taps are 0.3 s apart: the first closes the door and the second is ignored; a
            // tap another 0.3 s later is accepted and opens it again.
            string taps = s.Run("tap ButtonUse\nwait 0.3\ntap ButtonUse");
            Assert.Contains("DoorClose", taps);
            Assert.DoesNotContain("DoorOpen", taps);
            Assert.Contains("DoorOpen", s.Run("wait 0.3\ntap ButtonUse"));

            Aim(4.5f, -4, "Drawer");
            // The drawer reports its state through its own interaction flag instead of open.
            Assert.Contains("[audio] Drawer: one-shot DrawerSlide", s.Run("wait 0.6\ntap ButtonUse"));
            Assert.True(Find<Animator>("Drawer").GetBool("interaction"));
        }

        [Fact]
        public void TheLockedDoorWantsTheKeyThenStaysUnlocked()
        {
            var s = House();
            Aim(-4.5f, -2, "LockedDoor");
            // Without the key the tap plays no door sound and only shows the hint, fully opaque.
            string refused = s.Run("wait 0.6\ntap ButtonUse\nwait 0.3");
            Assert.DoesNotContain("DoorOpen", refused);
            var hint = Find<UnityEngine.UI.Text>("TextHint");
            Assert.Equal("Locked. There must be a key somewhere.", hint.text);
            Assert.Equal(1f, hint.canvasRenderer.GetAlpha());

            // The key is handed over directly instead of picked up; the 0.3 s wait keeps the next
            // tap clear of the refused one.
            Player.TakeItem(Find<CollectableInteractiveObject>("Key"));
            string opened = s.Run("wait 0.3\ntap ButtonUse\nwait 0.1\nshow");
            Assert.Contains("[audio] LockedDoor: one-shot DoorOpen", opened);
            Assert.Contains("[audio] LockedDoor: one-shot KeyUse", opened);
            Assert.Contains("TextMessage: \"The key turns. The cellar door is unlocked.\"", opened);
            // After dropping the key the door still closes on use, so unlocking does not depend on
            // carrying the key.
            Assert.Contains("DoorClose", s.Run("press Drop\nwait 0.6\ntap ButtonUse"));
        }

        [Fact]
        public void TheBlockerKeepsTheCupboardShutUntilItFallsAndTheSwitchWorksTheShutters()
        {
            var s = House();
            // The offset aims at the cupboard above the plank.
            Aim(4.5f, -2, "Cupboard", new Vector3(0, 0.5f, 0));
            Assert.DoesNotContain("CupboardOpen", s.Run("wait 0.6\ntap ButtonUse"));
            Assert.Equal("A plank is nailed across the cupboard.", Find<UnityEngine.UI.Text>("TextHint").text);
            Aim(4.5f, -2, "Plank");
            // The plank falls under physics; one second lets it land below 0.2 m.
            Assert.Contains("PlankFall", s.Run("wait 0.6\ntap ButtonUse\nwait 1"));
            Assert.True(GameObject.Find("Plank").transform.position.y < 0.2f);
            Aim(4.5f, -2, "Cupboard", new Vector3(0, 0.5f, 0));
            Assert.Contains("[audio] Cupboard: one-shot CupboardOpen", s.Run("wait 0.6\ntap ButtonUse"));

            Aim(-1.5f, -4.5f, "Switch");
            string click = s.Run("wait 0.6\ntap ButtonUse");
            Assert.Contains("[audio] Switch: one-shot Click", click);
            // Split yields one more piece than there are matches, so this expects exactly two
            // ShutterUp sounds from one click.
            Assert.Equal(2, click.Split("one-shot ShutterUp").Length - 1);
            // Shutters raised by the switch can no longer be used directly.
            Assert.False(Find<InteractiveObject>("Shutter").CanInteract(Player));
        }

        [Fact]
        public void TakingPutsTheItemInHandAndADroppedOneFallsWithItsSoundAndNoise()
        {
            var s = House();
            var noises = new List<object>();
            // Records the sender of each Noise.Appeared message, with the list as subscriber.
            Messages.Subscribe(MessageID.Noise.Appeared, noises, (sender, data) => noises.Add(sender));
            var vase = Find<CollectableInteractiveObject>("Vase");
            // Puts the vase within reach of the aim point below.
            vase.transform.position = new Vector3(5.5f, 0.1f, -5.5f);
            Aim(4.5f, -4.5f, "Vase");
            string taken = s.Run("wait 0.6\ntap ButtonUse\nwait 0.3\nshow");
            Assert.Contains("[audio] Vase: one-shot VaseTake", taken);
            Assert.Contains("ButtonDrop: button", taken);
            Assert.DoesNotContain("ButtonUse", taken);
            // A held item is parented to the hand holder, made kinematic, loses its shine and
            // hides the red hand.
            Assert.Same(Player.ItemHolder, vase.transform.parent);
            Assert.True(vase.GetComponent<Rigidbody>().isKinematic);
            Assert.False(vase.GetComponentInChildren<AnimatedShiningObject>().IsEnabled);
            Assert.False(Player.RedHand.activeSelf);

            string dropped = s.Run("press Drop\nwait 1\nshow");
            Assert.Contains("[audio] Vase: one-shot VaseDrop", dropped);
            Assert.DoesNotContain("ButtonDrop", dropped);
            Assert.InRange(vase.transform.position.y, 0f, 0.2f);
            // Landing raises exactly one noise, sent by the vase.
            Assert.Equal(new object[] { vase }, noises);

            Player.TakeItem(Find<CollectableInteractiveObject>("Hammer"));
            Aim(0, -4.5f, "ExitDoor");
            // Holding the hammer turns the exit's prompt into the place image; dropping it brings
            // back the use image.
            Assert.Contains("ImagePlace: image", s.Run("wait 0.6\nshow"));
            Assert.Contains("ImageUse: image", s.Run("press Drop\nshow"));

            // Setting IsHidden through reflection puts the player in hiding without reaching a
            // hiding spot; TakeItem then leaves the hands empty, the hammer having been dropped
            // above.
            typeof(Player).GetProperty("IsHidden").SetValue(Player, true);
            Player.TakeItem(vase);
            Assert.Null(Player.HoldingItem);
        }

        [Fact]
        public void SpawnSystemItemsStartOnceAtFreePointsTheKeyAtItsReservedOneShiningAsThePointSays()
        {
            // One second is enough for spawned items to be in place.
            var s = House("wait 1");
            var key = GameObject.Find("Key");
            // Finds the spawn point whose position equals the key's exactly, so the key must sit
            // on a spawn point.
            ItemSpawnPoint spot = System.Array.Find(Object.FindObjectsOfType<ItemSpawnPoint>(), p => p.Position == key.transform.position);
            Assert.Equal(new[] { "key" }, spot.AllowedItems);
            Assert.Same(spot.transform.parent, key.transform.parent);
            Assert.Equal(spot.IsShiningAfterSpawn, key.GetComponentInChildren<AnimatedShiningObject>().IsEnabled);

            // After the key is moved and a death is announced, it is still where the test put it
            // three seconds later: items are not placed again on death.
            key.transform.position = new Vector3(-2, 0.1f, -5.5f);
            Messages.Send(MessageID.Player.Died, Player);
            s.Run("wait 3");
            Assert.Equal(new Vector3(-2, 0.1f, -5.5f), key.transform.position);
        }

        [Fact]
        public void ThePadlockComesFromHardOrWithExtraLocksAndTheCandlesOnlyInDarkMode()
        {
            // With default settings neither the padlock nor the candles exist.
            House("wait 0.1");
            Assert.Null(GameObject.Find("Padlock"));
            Assert.Null(GameObject.Find("Candles"));
            // Extra locks is switched on after the session is created but before it runs, and the
            // padlock then exists, so the setting is read when the level starts.
            var s = new Session("House");
            UserSettings.SetExtraLocks(true);
            s.Run("wait 0.1");
            Assert.NotNull(GameObject.Find("Padlock"));
            // Choosing Dark on the start screen and playing starts House on Hard difficulty, with
            // the candles present.
            new Session("StartScreen").Run("wait 0.5\ntap ButtonDark\ntap ButtonPlay\nwait 3");
            Assert.Equal(EDifficulty.Hard, Object.FindObjectOfType<GameplayDirector>().Difficulty.Type);
            Assert.NotNull(GameObject.Find("Padlock"));
            Assert.NotNull(GameObject.Find("Candles"));
        }

        [Theory]
        [InlineData("StartScreen")]
        [InlineData("NintendoStartScene", "--gamepad")]
        public void UsingTheWayOutWithTheHammerFinishesTheGameAndReturnsToTheMenu(string menu, params string[] options)
        {
            // options passes extra switches to the session; the second menu is paired with the
            // gamepad switch.
            var s = new Session("House", null, options);
            s.Run("wait 4");
            Player.TakeItem(Find<CollectableInteractiveObject>("Hammer"));
            Aim(0, -4.5f, "ExitDoor");
            // Using the exit with the hammer in hand plays its sound, shows the finished text and
            // stops the game.
            string finished = s.Run("wait 0.6\npress Interact\nwait 0.1\nshow");
            Assert.Contains("[audio] ExitDoor: one-shot FrontDoorOpen", finished);
            Assert.Contains("TextGameFinished: \"You got out\"", finished);
            Assert.False(Object.FindObjectOfType<GameplayDirector>().IsGameRunning);
            // The ad is logged within 2 s, and 4 s later the first output line is the change to
            // the expected menu.
            Assert.Contains("[log] ad shown", s.Run("wait 2"));
            string back = s.Run("wait 4");
            Assert.StartsWith("[scene] " + menu, back);
        }

        [Fact]
        public void CanInteractChecksFinishedRemoteEnemyBlockersTheItemAndTheObjectsOwnRule()
        {
            House("wait 0.1");
            var zombie = Find<Enemy>("Zombie");
            InteractiveObject door = Find<InteractiveObject>("Door"), locked = Find<InteractiveObject>("LockedDoor"), plank = Find<InteractiveObject>("Plank");
            InteractiveObject cupboard = Find<InteractiveObject>("Cupboard"), key = Find<InteractiveObject>("Key");
            // The enemy can use the door but not the drawer.
            Assert.True(door.CanInteract(zombie));
            Assert.False(Find<InteractiveObject>("Drawer").CanInteract(zombie));
            Assert.False(Find<InteractiveObject>("Shutter").CanInteract(Player));
            // The nailed plank keeps the cupboard unusable, and the locked door refuses a player
            // without the key.
            Assert.False(cupboard.CanInteract(Player));
            Assert.False(locked.CanInteract(Player));
            Assert.True(key.CanInteract(Player));

            // TakeItem takes an IPlayerItem while key is held as an InteractiveObject, hence the
            // cast.
            Player.TakeItem((IPlayerItem)key);
            Assert.True(locked.CanInteract(Player));
            // With the key in hand, another collectable can't be taken.
            Assert.False(Find<InteractiveObject>("Vase").CanInteract(Player));
            door.Interact(Player);
            // Once opened, the door no longer offers itself to the enemy.
            Assert.False(door.CanInteract(zombie));
            plank.Interact(Player);
            Assert.False(plank.CanInteract(Player));
            // Using the plank removes its block from the cupboard.
            Assert.True(cupboard.CanInteract(Player));
        }
    }
}
