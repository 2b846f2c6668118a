/*
 * Plays the House scene to check its scares: trigger limits, rules that depend on where the enemy
 * is, the manager's scan and reuse times, the breathing, the camera shake, the pantry door, the
 * shelf objects, the bucket, the dungeon bodies, timed messages and the tutorial state. The House
 * helper waits until input is on, freezes or removes the zombie and places the player, and Put
 * moves the player again in the middle of a test. Tests then walk with move commands and count or
 * match the printed audio lines, or they read transforms and component state directly. A death
 * through TakeDamage(1000), followed by a revive, shows what each scare resets.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Gameplay;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ScareTests
    {
        /// <summary>
        /// The lookup runs on every access, so it follows whichever Player the current scene holds.
        /// </summary>
        static Player Player { get { return Object.FindObjectOfType<Player>(); } }
        static GameplayDirector Director { get { return Object.FindObjectOfType<GameplayDirector>(); } }
        static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

        /// <summary>House once input is on, the zombie held still (or taken away) and the player put at x, z facing yaw.</summary>
        static Session House(float x, float z, float yaw = 0, bool zombie = false)
        {
            var s = new Session("House");
            s.Run("wait 3.6");
            Enemy enemy = Director.SpawnManager.Enemy;
            // Disabling the state machine and clearing the agent's path leave the zombie standing
            // where it spawned. When zombie is false it is also deactivated.
            enemy.GetComponent<HDK_AIZombieStateMachine>().enabled = false;
            enemy.NavMeshAgent.ResetPath();
            enemy.gameObject.SetActive(zombie);
            Put(x, z, yaw);
            return s;
        }

        static void Put(float x, float z, float yaw = 0)
        {
            // Every Put uses a height of 0.9, and later asserts build positions with that y.
            Player.transform.position = new Vector3(x, 0.9f, z);
            Player.transform.rotation = Quaternion.Euler(0, yaw, 0);
        }

        /// <summary>
        /// Counts matching lines rather than occurrences, so a line that mentions part twice counts
        /// once.
        /// </summary>
        static int Count(string text, string part) { return text.Split('\n').Count(line => line.Contains(part)); }

        /// <summary>Records the animator's state each Update, where Unity's animator would read it.</summary>
        sealed class StateProbe : MonoBehaviour
        {
            /// <summary>
            /// A probe added to an animator's object lets a test see a state value that was set and
            /// then changed again before the test calls GetInteger.
            /// </summary>
            public readonly List<int> Seen = new List<int>();
            void Update() { Seen.Add(GetComponent<Animator>().GetInteger("state")); }
        }

        [Fact]
        public void TriggersFireTheirScareUpToTheirLimitAndTheEnemyRulesHoldScaresBack()
        {
            var s = House(-1, 2.6f, 0, true);
            // The player crosses the whisper trigger three times, yet each scare sound appears
            // only once below.
            string whisper = s.Run("move -1 0\nwait 0.3\nmove 1 0\nwait 0.3\nmove -1 0\nwait 0.3\nmove 0 0");
            Assert.Equal(1, Count(whisper, "Whisper: one-shot Murmur"));
            Assert.Equal(1, Count(whisper, "Scary: one-shot Sting"));

            Enemy enemy = Director.SpawnManager.Enemy;
            var brain = enemy.GetComponent<HDK_AIZombieStateMachine>();
            enemy.NavMeshAgent.Warp(new Vector3(4.8f, 0, 4.6f));
            Put(3.6f, 3.5f);
            // With the enemy warped to (4.8, 0, 4.6), close to the player at (3.6, 3.5), the Crash
            // scare does not play.
            Assert.DoesNotContain("Crash", s.Run("move 1 0\nwait 0.3\nmove -1 0\nwait 0.3\nmove 0 0"));
            enemy.NavMeshAgent.Warp(new Vector3(1, 0, 1));
            // With the enemy moved away and given the player as a visual target, the scare plays,
            // sends the enemy to (-4, 0, 4.5) and clears its target.
            brain.SetTarget(AITargetType.Visual_Player, Player.Collider, Player.Position, 3);
            Assert.Contains("Scary: one-shot Crash", s.Run("move 1 0\nwait 0.3\nmove 0 0"));
            Assert.Equal(new Vector3(-4, 0, 4.5f), enemy.Position);
            Assert.Equal(AITargetType.None, brain.targetType);

            Put(2.5f, 3.4f);
            Assert.DoesNotContain("Pantry", s.Run("move 0 1\nwait 0.3\nmove 0 -1\nwait 0.3\nmove 0 0"));
            enemy.NavMeshAgent.Warp(new Vector3(-4, -2, 4.5f));
            // The pantry scare is held while the enemy stands at (-4, 0, 4.5), and it plays once
            // the enemy is warped to (-4, -2, 4.5).
            Assert.Contains("PantryDoor: one-shot PantryCreak", s.Run("move 0 1\nwait 0.3\nmove 0 0"));
        }

        [Fact]
        public void TheManagersScanStartsTheKnocksOnceWhenThePlayerIsInRangeLookingAtTheirPoint()
        {
            var s = House(-1, 3.5f, 180);
            var knocks = Get<SoundScaryObject>("Knocks");
            // Knocks does not start itself. At a yaw of 180 the player is in range but not ready,
            // at a yaw of 0 the player is ready, and a player at z = 1 is out of range.
            Assert.False(knocks.IsSelfActivation);
            Assert.True(knocks.IsInRange(Player.Position));
            Assert.False(knocks.IsActivationReady);
            Put(-1, 3.5f);
            Assert.True(knocks.IsActivationReady);
            Assert.False(knocks.IsInRange(new Vector3(-1, 0.9f, 1)));

            string output = s.Run("wait 10.1");
            // Ten seconds of scanning start the knocks only once, and the Thud sting and the
            // Scratch sound are heard as well.
            Assert.Equal(1, Count(output, "Knocks: one-shot Knock"));
            Assert.Contains("Scary: one-shot Thud", output);
            Assert.Contains("Knocks: one-shot Scratch", output);
        }

        [Fact]
        public void TheWhisperBreathesFadingInAndOutAndTheShelfShakesTheCameraAfterItsDelay()
        {
            var s = House(-1, 2.6f);
            AudioSource breath = Director.AudioManager.Breath;
            s.Run("move -1 0\nwait 0.2\nmove 0 0");
            Assert.Contains("Breath: one-shot Breath", s.Run("wait 0.8"));
            // 0.8 seconds after the trigger the breath has started and is fading in, with its
            // volume between 0.1 and 0.9.
            Assert.InRange(breath.volume, 0.1f, 0.9f);
            s.Run("wait 1.5");
            Assert.Equal(1f, breath.volume);
            // The second Breath one-shot starts the fade-out, and one second after it the source
            // is silent.
            Assert.Contains("Breath: one-shot Breath", s.Run("wait 1.5"));
            Assert.InRange(breath.volume, 0.1f, 0.9f);
            Assert.DoesNotContain("Breath", s.Run("wait 1"));
            Assert.Equal(0f, breath.volume);

            Put(3.6f, 3.5f);
            s.Run("move 1 0\nwait 0.2\nmove 0 0");
            // The shelf's shake starts 0.5 seconds late and is off again a second later.
            Assert.False(Player.CameraAnimator.GetBool("shake"));
            s.Run("wait 0.5");
            Assert.True(Player.CameraAnimator.GetBool("shake"));
            s.Run("wait 1");
            Assert.False(Player.CameraAnimator.GetBool("shake"));
        }

        [Fact]
        public void TheDoorScareTogglesItsDoorAfterItsReuseTimeAndTheShelfThrowsThePotAndDropsTheLampOnceARound()
        {
            var s = House(2.5f, 3.4f);
            var door = Get<OpenableInteractiveObject>("PantryDoor");
            Assert.Contains("PantryDoor: one-shot PantryCreak", s.Run("move 0 1\nwait 0.2\nmove 0 0\nwait 0.1"));
            Assert.True(door.IsOpen);
            // Inside the door scare's reuse time, crossing its trigger again plays nothing. After
            // a 9 second wait the next pass slams the door shut.
            Assert.DoesNotContain("Pantry", s.Run("move 0 -1\nwait 0.3\nmove 0 1\nwait 0.3\nmove 0 0"));
            Assert.Contains("PantryDoor: one-shot PantrySlam", s.Run("move 0 -1\nwait 0.3\nmove 0 0\nwait 9\nmove 0 1\nwait 0.3\nmove 0 0"));
            Assert.False(door.IsOpen);

            Transform pot = GameObject.Find("Pot").transform, lamp = GameObject.Find("Lamp").transform;
            Put(3.6f, 3.5f);
            Assert.DoesNotContain("LampCrash", s.Run("move 1 0\nwait 0.2\nmove 0 0\nwait 0.2"));
            // 0.4 seconds in, the pot has been thrown (x under 5.6) and the lamp is falling (y
            // under 2.3, x under 4.2), all before the crash sound.
            Assert.True(pot.position.x < 5.6f && lamp.position.y < 2.3f && lamp.position.x < 4.2f);
            Assert.Contains("Noises: one-shot LampCrash", s.Run("wait 0.4"));
            Assert.True(lamp.position.y < 1.2f);
            Put(lamp.position.x, 1.5f);
            // Walking up to the fallen lamp does not make it crash again in the same round.
            Assert.DoesNotContain("LampCrash", s.Run("move 0 1\nwait 0.5\nmove 0 0\nwait 2.5"));

            Player.TakeDamage(1000);
            s.Run("wait 1.1\ntap ButtonRevive\nwait 4");
            // A death and a revive put the lamp back at its start, and then it can fall once more.
            Assert.Equal(new Vector3(4.2f, 2.4f, 2.2f), lamp.position);
            Put(4.2f, 1.2f);
            Assert.Contains("Noises: one-shot LampCrash", s.Run("move 0 1\nwait 0.2\nmove 0 0\nwait 1"));
        }

        [Fact]
        public void TheBucketClanksMovesAndCallsTheEnemyNotAgainBeforeItsDelayAndIsBackAfterADeath()
        {
            var s = House(2.5f, 1.5f, 0, true);
            var brain = Director.SpawnManager.Enemy.GetComponent<HDK_AIZombieStateMachine>();
            Transform bucket = GameObject.Find("Bucket").transform;
            // Walking into the bucket plays one clank, pushes the bucket past z = 3.5 and gives
            // the zombie an audio threat at z = 2.6, which is the bucket's start z restored below.
            Assert.Equal(1, Count(s.Run("move 0 1\nwait 1.2\nmove 0 0"), "Noises: one-shot BucketClank"));
            Assert.True(bucket.position.z > 3.5f);
            Assert.Equal(AITargetType.Audio, brain.AudioThreat.type);
            Assert.Equal(2.6f, brain.AudioThreat.position.z, 2);

            Player.TakeDamage(1000);
            s.Run("wait 1.2");
            // 1.2 seconds after a death the bucket is back at its start.
            Assert.Equal(new Vector3(2.5f, 0.15f, 2.6f), bucket.position);
        }

        [Fact]
        public void EnteringTheDungeonStartsTheBodiesTouchingOneSetsItsStateTwoAndLeavingStopsThem()
        {
            var s = House(-4.8f, 0.8f);
            Animator[] bodies = GameObject.Find("Dungeon").GetComponentsInChildren<Animator>();
            // One probe is added per body animator before the player walks in.
            StateProbe[] probes = bodies.Select(b => b.gameObject.AddComponent<StateProbe>()).ToArray();
            s.Run("move 0 1\nwait 0.5\nmove 0 0\nwait 0.1");
            Assert.All(bodies, b => Assert.Equal(1, b.GetInteger("state")));
            // Only the first body showed state 2 during an Update, although every body reads 1
            // afterwards.
            Assert.Contains(2, probes[0].Seen);
            Assert.DoesNotContain(2, probes[1].Seen);
            s.Run("move 0 -1\nwait 0.6\nmove 0 0\nwait 0.1");
            // Walking back out sets every body to 0.
            Assert.All(bodies, b => Assert.Equal(0, b.GetInteger("state")));
        }

        [Fact]
        public void EachRoundSendsTheNextMessageItsDelayAfterTheStartShownForItsDisplayTime()
        {
            var s = House(-3, -5);
            // The first message is not on screen 2.8 seconds after the helper returns, but it is
            // showing and fading in 0.3 seconds later.
            Assert.DoesNotContain("TextMessage", s.Run("wait 2.8\nshow"));
            s.Run("wait 0.3");
            Text text = Get<Text>("TextMessage");
            Assert.Equal("Something moves upstairs", text.text);
            Assert.InRange(text.canvasRenderer.GetAlpha(), 0.1f, 0.9f);
            Player.TakeDamage(1000);
            s.Run("wait 1.1\ntap ButtonRevive\nwait 2.5");
            // Dying and reviving do not cut the message short: it is still mid-fade 3.6 seconds
            // after the death and gone 0.4 seconds after that.
            Assert.InRange(text.canvasRenderer.GetAlpha(), 0.1f, 0.9f);
            s.Run("wait 0.4");
            Assert.Null(GameObject.Find("TextMessage"));
            Assert.DoesNotContain("TextMessage", s.Run("wait 5.4\nshow"));
            // The next round's message appears between 5.4 and 5.8 seconds later.
            Assert.Contains("TextMessage: \"Hurry, it is looking for you\"", s.Run("wait 0.4\nshow"));
        }

        [Fact]
        public void TheTutorialReadsAsFinishedSoItsManagerIsOffItsViewNeverOpensAndTheEnemyDoesNotWait()
        {
            var s = new Session("House");
            // This test skips the House helper, so the zombie keeps running and its agent is read
            // as the scene leaves it.
            s.Run("wait 6");
            Assert.True(Director.TutorialManager.IsTutorialFinished);
            Assert.False(Director.TutorialManager.gameObject.activeSelf);
            Assert.False(Director.IsTutorial || Director.WaitForTutorial);
            Assert.Null(GameObject.Find("TutorialView"));
            Assert.False(Director.SpawnManager.Enemy.NavMeshAgent.isStopped);
        }

        [Fact]
        public void TheManagerHoldsATypeForItsReuseTimeLetsOtherTypesAndSoundsGoAndNothingForADeadPlayer()
        {
            House(-3, -5);
            ScaryObjectManager manager = Director.ScaryManager;
            var pantry = Get<InteractionScaryObject>("PantryScare");
            var whisper = Get<SoundScaryObject>("Whisper");
            // CanActivate counts an activation whenever it returns true, so the pantry type is
            // refused on the next call. A different type still passes, and so does a sound scare,
            // twice in a row.
            Assert.True(manager.CanActivate(pantry));
            Assert.False(manager.CanActivate(pantry));
            Assert.True(manager.CanActivate(Get<PhysicalScaryObject>("ShelfScare")));
            Assert.True(manager.CanActivate(whisper) && manager.CanActivate(whisper));
            Player.TakeDamage(1000);
            // Once the player is dead, nothing is allowed.
            Assert.False(manager.CanActivate(whisper));
        }
    }
}
