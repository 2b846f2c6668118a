/*
 * Drives the House scene through a Session, whose Run takes newline-separated commands such as
 * wait, tap, press, move and show and returns the text it produced, and checks the enemy's AI
 * state, navigation, audio lines and the round flow that follows a catch. The static properties
 * search the scene again on every access, so they always point at the objects of the newest
 * Session. House starts the round and then positions both actors with Place and Put. QuickSearch
 * and the SceneKit.Set calls overwrite private timers before the waits run. StateProbe, added to
 * the enemy, records the order in which states change.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Gameplay;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class EnemyTests
    {
        /// <summary>
        /// Looked up on every access rather than cached, which is what lets a test start a second
        /// Session and keep using these properties.
        /// </summary>
        static GameplayDirector Director { get { return Object.FindObjectOfType<GameplayDirector>(); } }
        static Player Player { get { return Director.Player; } }
        static Enemy Enemy { get { return Director.SpawnManager.Enemy; } }
        static HDK_AIZombieStateMachine Brain { get { return Enemy.GetComponent<HDK_AIZombieStateMachine>(); } }
        /// <summary>
        /// The brain's animator integer parameter "State" is cast to the enum and serves as the
        /// AI's current state in every assertion here.
        /// </summary>
        static AIStateType State { get { return (AIStateType)Brain.animator.GetInteger("State"); } }
        static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
        /// <summary>
        /// Compares only x and z, each within 0.05, so a point at any height matches; for example
        /// (-4.28, 0.9, 5.02) matches x -4.3, z 5.
        /// </summary>
        static bool Flat(Vector3 a, float x, float z) { return Mathf.Abs(a.x - x) < 0.05f && Mathf.Abs(a.z - z) < 0.05f; }

        /// <summary>Records the enemy's state each Update, after its brain ran.</summary>
        sealed class StateProbe : MonoBehaviour
        {
            public readonly List<AIStateType> Seen = new List<AIStateType>();
            /// <summary>
            /// A state is appended only when it differs from the last one recorded, so Seen holds
            /// transitions in order with repeats collapsed; on an empty list the comparison is
            /// against default(AIStateType).
            /// </summary>
            void Update() { if (Seen.LastOrDefault() != State) Seen.Add(State); }
        }

        /// <summary>House once the round runs, the enemy put idle at x, z facing yaw and the player at px, pz facing pyaw.</summary>
        static Session House(float x, float z, float yaw, float px = -3, float pz = -5, float pyaw = 0)
        {
            var s = new Session("House");
            // The 3.6 s wait lets the round's start sequence run first, and Place and Put come
            // after it so the round's own spawning does not move the actors afterwards.
            s.Run("wait 3.6");
            Place(x, z, yaw);
            Put(px, pz, pyaw);
            return s;
        }

        static void Place(float x, float z, float yaw)
        {
            // The enemy is kept at y 0 with only a yaw, while Put's default y of 0.9 is the
            // standing height that HouseTests asserts for the player.
            Enemy.TeleportTo(new Vector3(x, 0, z));
            Enemy.transform.rotation = Quaternion.Euler(0, yaw, 0);
        }

        static void Put(float x, float z, float yaw = 0, float y = 0.9f)
        {
            Player.transform.position = new Vector3(x, y, z);
            Player.transform.rotation = Quaternion.Euler(0, yaw, 0);
        }

        /// <summary>A floor 3 m up over the hall's west spawn point, with the player on it.</summary>
        static void Upstairs()
        {
            // The box is centred 3 m up and 0.1 m thick, so its top is at 3.05; placing the player
            // at 3.95 puts it 0.9 above that surface, the same offset as when it stands on the
            // ground floor.
            SceneKit.Add<BoxCollider>(SceneKit.Obj("Upstairs", Director.transform.root, new Vector3(-3, 3, -5))).size = new Vector3(2, 0.1f, 2);
            Put(-3, -5, 0, 3.95f);
        }

        /// <summary>Shorter searches: a second at each waypoint, half a second alerted.</summary>
        static void QuickSearch()
        {
            // Must run after House, because Enemy is resolved from the running scene; the field
            // names are passed as strings and must match the components' private fields.
            SceneKit.Set(Enemy.GetComponent<HDK_AIZombieState_TargetLost>(), "m_MaxSpawnTrapTime", 1f);
            SceneKit.Set(Enemy.GetComponent<HDK_AIZombieState_Alerted>(), "_maxDuration", 0.5f);
        }

        [Fact]
        public void PatrolWalksTheWaypointsInTurnThroughTheKitchenDoorWithItsSoundsOnThePlayersFloor()
        {
            // With the enemy at (1, 5) facing west, it is still idle at 5.5 s and patrols by 5.8
            // s, heading for (-3, 0, 5) at 1.5 and standing on the kitchen door's off-mesh link
            // while the door plays its open sound.
            var s = House(1, 5, 270);
            s.Run("wait 1.9");
            Assert.Equal(AIStateType.Idle, State);
            string door = s.Run("wait 0.3");
            Assert.Equal(AIStateType.Patrol, State);
            Assert.Equal(new Vector3(-3, 0, 5), Enemy.NavMeshAgent.destination);
            Assert.Equal(1.5f, Enemy.NavMeshAgent.speed);
            Assert.Contains("[audio] KitchenDoor: one-shot KitchenDoorOpen", door);
            Assert.True(Enemy.NavMeshAgent.isOnOffMeshLink);
            // The position is unchanged 0.6 s later, which shows the agent waits on the link
            // before crossing.
            Vector3 at = Enemy.Position;
            s.Run("wait 0.6");
            Assert.Equal(at, Enemy.Position);
            string walk = s.Run("wait 2.5");
            Assert.Equal(new Vector3(3, 0, 5), Enemy.NavMeshAgent.destination);
            Assert.Contains("[audio] Zombie: play ZombieStep", walk);
            // The groan is searched for in the whole session log, s.Lines, because it may have
            // played before this last wait.
            Assert.Contains("[audio] Zombie: play ZombieGroan", string.Join("\n", s.Lines));

            // Once the player is 3 m up, the following second must produce no zombie sound and the
            // source's volume must fall below 0.1.
            Upstairs();
            var audio = Enemy.GetComponent<AudioSource>();
            string up = s.Run("wait 1");
            Assert.DoesNotContain("Zombie: play", up);
            Assert.True(audio.volume < 0.1f);
        }

        [Fact]
        public void ADoorNotUsableByTheEnemyStopsItOnTheLink()
        {
            var s = House(1, 5, 270);
            // With the door unusable, no door line appears in 4 s and the agent is held on the
            // link at x 0.95, compared to two decimals.
            SceneKit.Set(Find<OpenableInteractiveObject>("KitchenDoor"), "m_IsUsableByAI", false);
            Assert.DoesNotContain("KitchenDoor", s.Run("wait 4"));
            Assert.True(Enemy.NavMeshAgent.isOnOffMeshLink);
            Assert.Equal(0.95f, Enemy.Position.x, 2);
        }

        [Fact]
        public void ASeenPlayerIsTauntedThenChasedAtTheBonusSpeedAndParalysedWithinRange()
        {
            // The player stands 3.5 m west of the enemy and faces it. Within 0.2 s the enemy
            // taunts without paralysing, after 1 s it pursues at 2 rather than 1.5 toward the
            // player's x and z, and paralysis comes between 1.7 s and 2.0 s, once the chase has
            // closed the gap.
            var s = House(-0.8f, 5, 270, -4.3f, 5, 90);
            s.Run("wait 0.2");
            Assert.Equal(AIStateType.Taunt, State);
            Assert.Equal(1, Brain.animator.GetInteger("Taunt"));
            Assert.False(Player.IsParalyzed);
            s.Run("wait 1");
            Assert.Equal(AIStateType.Pursuit, State);
            Assert.Equal(2f, Enemy.NavMeshAgent.speed);
            Assert.True(Flat(Enemy.NavMeshAgent.destination, -4.3f, 5));
            s.Run("wait 0.5");
            Assert.False(Player.IsParalyzed);
            s.Run("wait 0.3");
            Assert.True(Player.IsParalyzed);
        }

        [Fact]
        public void ANearPlayerIsParalysedAtOnceWithoutATauntAndAHiddenOneIsNotSeen()
        {
            // At 1.7 m apart (x 1 and -0.7) the player is paralysed within 0.1 s and no taunt is
            // played.
            var s = House(1, 5, 270, -0.7f, 5, 90);
            s.Run("wait 0.1");
            Assert.True(Player.IsParalyzed);
            Assert.NotEqual(AIStateType.Taunt, State);

            // A fresh Session replaces the first scene, and the player hides at once, 1.5 m from
            // the enemy, so the enemy stays idle with no visual threat.
            s = House(-3.3f, -5, 270, -4.8f, -5, 90);
            Player.UseHidingPlace(Object.FindObjectOfType<HidingPlace>());
            s.Run("wait 1.5");
            Assert.Equal(AIStateType.Idle, State);
            Assert.Equal(AITargetType.None, Brain.VisualThreat.type);
            Assert.False(Player.IsParalyzed);
        }

        [Fact]
        public void PursuitGivesUpToPatrolAfterItsTimeLimitAndTheTauntWaitsItsReuseTime()
        {
            var s = House(-0.8f, 5, 270, -5.5f, 5, 90);
            // With the pursuit capped at 1 s, the expected order is taunt, pursuit, patrol and
            // then pursuit again with no second taunt in between, because the taunt waits for its
            // reuse time; Take(4) ignores any later states.
            SceneKit.Set(Enemy.GetComponent<HDK_AIZombieState_Pursuit>(), "_maxDuration", 1f);
            var probe = Enemy.gameObject.AddComponent<StateProbe>();
            s.Run("wait 2.3");
            Assert.Equal(new[] { AIStateType.Taunt, AIStateType.Pursuit, AIStateType.Patrol, AIStateType.Pursuit }, probe.Seen.Take(4));
        }

        [Fact]
        public void ANoiseDrawsItToTheSoundWhereItSearchesThenItGoesBackToItsPatrol()
        {
            // The enemy faces east, away from the player at (-4.5, 2), so only the vase's drop
            // sound can draw it.
            var s = House(3, 2, 90, -4.5f, 2);
            QuickSearch();
            var probe = Enemy.gameObject.AddComponent<StateProbe>();
            Player.TakeItem(Find<CollectableInteractiveObject>("Vase"));
            Player.DropItem();
            Assert.Contains("[audio] Vase: one-shot VaseDrop", s.Run("wait 0.5"));
            // The player is moved far off before the next wait, so from this point only the sound
            // can steer the enemy.
            Put(-3, -5);
            Assert.Equal(AITargetType.Audio, Brain.AudioThreat.type);
            Vector3 sound = Brain.AudioThreat.position;
            Assert.True(Vector3.Distance(sound, new Vector3(-4.5f, 0, 2)) < 1);
            s.Run("wait 0.1");
            Assert.Equal(AIStateType.Pursuit, State);
            Assert.True(Flat(Enemy.NavMeshAgent.destination, sound.x, sound.z));
            string search = s.Run("wait 5");
            // The list starts with Idle because the probe was added before the sound, and it ends
            // back in Patrol after the search; QuickSearch keeps all of this within the 5 s wait.
            Assert.Equal(new[] { AIStateType.Idle, AIStateType.Alerted, AIStateType.Pursuit, AIStateType.TargetLost, AIStateType.Alerted, AIStateType.Patrol }, probe.Seen);
            Assert.True(Vector3.Distance(sound, Enemy.Position) < 1.5f);
            // The search at the sound's location is expected to leave a trap, whose set sound
            // comes from a Trap(Clone) object.
            Assert.Contains("[audio] Trap(Clone): one-shot TrapSet", search);
        }

        [Fact]
        public void ADoorItCannotUseHoldsItOnTheLinkUntilItCan()
        {
            var s = House(1, 5, 270);
            var door = Find<OpenableInteractiveObject>("KitchenDoor");
            SceneKit.Set(door, "m_IsUsableByAI", false);
            s.Run("wait 2.5");
            // After 2.5 s the enemy is blocked on the link with the door closed. Making the door
            // usable again lets it open within 0.2 s.
            Assert.True(Enemy.NavMeshAgent.isOnOffMeshLink && !door.IsOpen);
            SceneKit.Set(door, "m_IsUsableByAI", true);
            Assert.Contains("[audio] KitchenDoor: one-shot KitchenDoorOpen", s.Run("wait 0.2"));
        }

        [Fact]
        public void CatchingThePlayerKillsItAndTheNextRoundShowsTheRevivePanelWhoseButtonResumes()
        {
            // The door is forced open and a trap is placed under the player, 1.4 m from the enemy,
            // so the catch happens within 0.2 s.
            var s = House(1, 5, 270, -0.4f, 5, 0);
            var door = Find<OpenableInteractiveObject>("KitchenDoor");
            door.ForceOpen();
            Trap trap = Director.TrapsManager.SpawnTrap(new Vector3(-0.4f, 0, 5));
            string caught = s.Run("wait 0.2\nshow");
            Assert.True(Player.IsParalyzed);
            Assert.Equal(AIStateType.Attack, State);
            Assert.False(Director.InputController.IsMovementControlEnabled || Director.InputController.IsLookControlEnabled);
            Assert.DoesNotContain("ButtonCrouch", caught);
            Assert.Contains("[audio] Player: one-shot PlayerDeath", caught);
            s.Run("wait 0.6");
            Assert.False(Player.IsAlive);
            // Scale zeroes y, so the angle is measured on the ground plane: the dead player must
            // face the enemy within 10°.
            Assert.True(Vector3.Angle(Player.Forward, Vector3.Scale(Enemy.Position - Player.Position, new Vector3(1, 0, 1))) < 10);

            // The next round brings up the revive panel with attempt 2, puts the enemy back at
            // (-4, 0, 4.5), closes the door, deactivates the trap and freezes time at scale 0
            // until ButtonRevive is tapped.
            string round = s.Run("wait 1\nshow");
            Assert.Contains("[android] com.unity3d.player.UnityPlayer.currentActivity.ShowPause()", round);
            Assert.Contains("TextRespawn: \"You woke up again. Attempt 2\"", round);
            Assert.Contains("TextRevive: \"You woke up again. Attempt 2,请谨慎行动.\"", round);
            Assert.Equal(Color.white, Object.FindObjectOfType<Game.GUI.RespawnView>().transform.Find("Background").GetComponent<CanvasRenderer>().GetColor());
            Assert.Equal(2, Director.Attempt);
            Assert.Equal(new Vector3(-4, 0, 4.5f), Enemy.Position);
            Assert.False(door.IsOpen);
            Assert.False(trap.IsActive || Director.InputController.IsMovementControlEnabled);
            Assert.True(Player.IsAlive);
            Assert.Equal(0f, Time.timeScale);
            s.Run("tap ButtonRevive");
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.Find("RevivePanel"));
        }

        [Fact]
        public void AfterTheLastAttemptTheGameIsLostWithTheFailedViewTheAdAndTheMenu()
        {
            var s = House(-4, 4.5f, 0);
            // Each pass kills the player and revives it after 1.1 s, so after two passes the count
            // reaches 3 and the third death ends the game: the failed text shows, the ad follows 2
            // s later and the start screen 4 s after that.
            for (int i = 0; i < 2; i++)
            {
                Player.TakeDamage(1000);
                s.Run("wait 1.1\ntap ButtonRevive");
            }
            Assert.Equal(3, Director.Attempt);
            Player.TakeDamage(1000);
            Assert.Contains("TextGameFailed: \"You did not get out\"", s.Run("wait 1.1\nshow"));
            Assert.Contains("[log] ad shown", s.Run("wait 2"));
            Assert.Contains("[scene] StartScreen", s.Run("wait 4"));
        }

        [Fact]
        public void HidingWhileChasedSendsItToTheHidingPlacesWaypointsWhereItLaysTrapsThenItLeaves()
        {
            // The enemy begins chasing after about 1.15 s. Hiding switches it to TargetLost,
            // heading for x -3.5 near the hiding place.
            var s = House(-1, -5, 270, -4.6f, -5, 90);
            QuickSearch();
            s.Run("wait 1.15");
            Assert.Equal(AIStateType.Pursuit, State);
            s.Run("press Hide\nwait 0.1");
            Assert.True(Player.IsHidden);
            Assert.Equal(AIStateType.TargetLost, State);
            Assert.Equal(-3.5f, Enemy.NavMeshAgent.destination.x, 2);
            s.Run("wait 5");
            Assert.Equal(AIStateType.Patrol, State);
            // The traps are sorted by z so that the two expected spots, z -5.5 and then z -4.5,
            // line up with the array indices.
            Trap[] traps = Director.TrapsManager.GetComponentsInChildren<Trap>().OrderBy(t => t.Position.z).ToArray();
            Assert.Equal(2, traps.Length);
            Assert.True(Flat(traps[0].Position, -3.5f, -5.5f) && Flat(traps[1].Position, -3.5f, -4.5f));
            // A spawn 0.2 m from an existing trap returns null, so traps are not placed that close
            // together.
            Assert.Null(Director.TrapsManager.SpawnTrap(traps[0].Position + new Vector3(0.2f, 0, 0)));
            Assert.False(Player.IsParalyzed);
        }

        [Fact]
        public void ATrapCatchesThePlayerUntilHeldDisarmFreesItAndDespawnsByItselfBackToThePool()
        {
            var s = House(4, 4.5f, 0);
            // The duration is set on every pooled trap, inactive ones included (the true
            // argument), because any of them could be the one SpawnTrap returns.
            foreach (Trap pooled in Director.TrapsManager.GetComponentsInChildren<Trap>(true))
                SceneKit.Set(pooled, "m_Duration", 4f);
            Trap trap = Director.TrapsManager.SpawnTrap(new Vector3(-3, 0, -4));
            // Walking north for 0.5 s from the spawn point takes the player into the trap at (-3,
            // -4); the snap also becomes the enemy's audio threat.
            string caught = s.Run("move 0 1\nwait 0.5\nmove 0 0\nwait 0.1\nshow");
            Assert.Contains("[audio] Trap(Clone): one-shot TrapSnap", caught);
            Assert.Contains("Progress: image", caught);
            Assert.True(Player.IsInsideTrap);
            Assert.Same(Player, trap.Victim);
            Assert.False(Director.InputController.IsMovementControlEnabled);
            Assert.Equal(AITargetType.Audio, Brain.AudioThreat.type);
            Assert.True(Flat(Brain.AudioThreat.position, -3, -4));
            // The enemy is moved away after the catch so that it does not interfere with the
            // disarm timing.
            Place(4, 4.5f, 0);

            Image progress = Find<Image>("Progress");
            s.Run("hold Disarm\nwait 1");
            // About a third is filled after 1 s of holding, so a full disarm takes roughly 3 s.
            // Releasing for 0.5 s drains the bar to 0.13 to 0.2, and a further 2.7 s of holding
            // completes the disarm.
            Assert.InRange(progress.fillAmount, 0.3f, 0.36f);
            s.Run("release Disarm\nwait 0.5");
            Assert.InRange(progress.fillAmount, 0.13f, 0.2f);
            s.Run("hold Disarm\nwait 2.7\nrelease Disarm\nwait 0.1");
            Assert.False(Player.IsInsideTrap);
            Assert.False(trap.IsActive);
            Assert.True(Director.InputController.IsMovementControlEnabled);

            // The freed trap goes back to the pool, so the next spawn returns the same instance;
            // with the 4 s duration it is still active at 3.8 s and gone by 4.1 s, ready to be
            // returned again.
            Trap again = Director.TrapsManager.SpawnTrap(new Vector3(3, 0, -3));
            Assert.Same(trap, again);
            s.Run("wait 3.8");
            Assert.True(again.IsActive);
            s.Run("wait 0.3");
            Assert.False(again.IsActive);
            Assert.Same(again, Director.TrapsManager.SpawnTrap(new Vector3(3, 0, -3)));
        }

        [Fact]
        public void ClosingTheGateOverTheKillZoneKnocksTheEnemyDownUntilItReturnsFarthestFromThePlayer()
        {
            var s = House(-1, 2.2f, 270, -1, -1.2f, 0);
            Player.Camera.transform.parent.localRotation = Quaternion.Euler(-40, 0, 0);
            // EnemyRespawnTime is saved and restored in finally, so a failed assertion still puts
            // the difficulty's value back for later tests.
            int respawn = Director.Difficulty.EnemyRespawnTime;
            Director.Difficulty.EnemyRespawnTime = 2;
            try
            {
                // Interact drops the gate near z 0 between the enemy at z 2.2 and the player at z
                // -1.2, which knocks the enemy down for the shortened 2 s and turns the gate sound
                // at (-1, 0) into its audio threat.
                string closed = s.Run("wait 0.6\npress Interact\nwait 0.1\nshow");
                Assert.Contains("[audio] Gate: one-shot GateDown", closed);
                Assert.Contains("TextMessage: \"The enemy is down for 2 seconds\"", closed);
                Assert.False(Enemy.IsAlive);
                Assert.True(Brain.animator.GetBool("Dead"));
                Assert.Equal(AITargetType.Audio, Brain.AudioThreat.type);
                Assert.True(Flat(Brain.AudioThreat.position, -1, 0));
                s.Run("wait 1");
                // After 1 s the enemy is moved to (4, 0, 4.5), the enemy position away from the
                // player at (-1, -1.2), and it revives there 1 s later, idle and with its collider
                // enabled again.
                Assert.Equal(new Vector3(4, 0, 4.5f), Enemy.Position);
                s.Run("wait 1");
                Assert.True(Enemy.IsAlive);
                Assert.False(Brain.animator.GetBool("Dead"));
                Assert.Equal(AIStateType.Idle, State);
                Assert.True(Enemy.GetComponent<CapsuleCollider>().enabled);

                // Raising the gate makes a new sound, so once the player is moved off the enemy
                // walks to within 1.5 m of the gate and stays at floor height.
                Assert.Contains("[audio] Gate: one-shot GateUp", s.Run("press Interact\nwait 0.1"));
                Put(3, -5);
                s.Run("wait 5");
                Assert.True(Vector3.Distance(new Vector3(-1, 0, 0), Enemy.Position) < 1.5f);
                Assert.Equal(0f, Enemy.Position.y);
            }
            finally
            {
                Director.Difficulty.EnemyRespawnTime = respawn;
            }
        }

        [Fact]
        public void DarkModesButcherRunsItsChainsawLouderOnThePlayersFloorAttacksWithItAndStopsItWhenDown()
        {
            var s = new Session("StartScreen");
            // Dark mode swaps the Zombie for the Butcher, whose chainsaw loop starts as the round
            // begins.
            Assert.Contains("[audio] Chainsaw: play ChainsawRun loop", s.Run("wait 0.5\ntap ButtonDark\ntap ButtonPlay\nwait 4.2"));
            Assert.Equal("Butcher", Enemy.name);
            Assert.Null(GameObject.Find("Zombie"));
            var saw = Find<AudioSource>("Chainsaw");
            Place(-1, 5, 270);
            // On the other floor the chainsaw's volume drops to 0.2; once the player is back on
            // the same floor 3.5 m in front of the enemy, the attack sound plays together with the
            // taunt. Killing the enemy stops the saw.
            Upstairs();
            s.Run("wait 2");
            Assert.Equal(0.2f, saw.volume, 2);
            Put(-4.5f, 5, 90);
            Assert.Contains("[audio] Chainsaw: one-shot ChainsawAttack", s.Run("wait 0.2"));
            Assert.Equal(AIStateType.Taunt, State);
            Enemy.Kill();
            Assert.Contains("[audio] Chainsaw: play ChainsawStop", s.Run("wait 0.1"));
        }
    }
}
