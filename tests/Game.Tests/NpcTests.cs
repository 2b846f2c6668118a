/*
 * Covers the scripted scare in the House yard: NPCs spawned from a pool, their command scripts,
 * ragdoll deaths and throws, the butcher's drag joint, despawning back to the pool, the chainsaw's
 * effects and the effect pool, and the patrolling enemy's use of a door. Tests built on Scene
 * measure time from the frame the NPCs appear, so each wait adds to the ones before; the comments
 * give those totals. Internal fields are read through SceneKit.Get by name.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Gameplay;
using Game.Gameplay.AI;
using Host;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class NpcTests
    {
        /// <summary>
        /// House with the enemy out of the way: the player walks east from the west spawn point into
        /// the yard scare's trigger; the walk ends on the frame the NPCs spawn.
        /// </summary>
        static Session Scene()
        {
            // 3.6 s lets the level start before the enemy is disabled so it can't interfere.
            var s = new Session("House");
            s.Run("wait 3.6");
            GameObject.Find("Zombie").SetActive(false);
            // Walks east, polling every 0.03 s for at most 90 steps, 2.7 s.
            s.Run("move 1 0");
            for (int i = 0; i < 90 && Object.FindObjectOfType<NPC>() == null; i++)
                s.Run("wait 0.03");
            s.Run("move 0 0");
            return s;
        }

        /// <summary>
        /// Null when no NPC has that name.
        /// </summary>
        static NPC Npc(string name) { return Object.FindObjectsOfType<NPC>().FirstOrDefault(n => n.name == name); }

        static SpawnManager Spawner { get { return Object.FindObjectOfType<SpawnManager>(); } }

        /// <summary>
        /// The spawner's list of NPCs waiting for reuse.
        /// </summary>
        static List<NPC> Pool { get { return (List<NPC>)SceneKit.Get(Spawner, "m_NPCCache"); } }

        /// <summary>
        /// Type of the command the NPC's script is running now.
        /// </summary>
        static ECommandType Command(NPC npc) { return ((AIScriptCommand)SceneKit.Get(npc.GetComponent<AIScriptCommandManager>(), "m_CurrentCommand")).Type; }

        static T Part<T>(NPC npc, string path) where T : Component { return npc.transform.Find(path).GetComponent<T>(); }

        /// <summary>
        /// True within 1 cm.
        /// </summary>
        static bool At(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 0.01f; }

        [Fact]
        public void TheScareSpawnsPooledNpcsWhoseScriptsRunCommandByCommand()
        {
            var s = Scene();
            // Lines holds everything printed during the walk in Scene, which is where the spawn
            // sounds appear.
            string spawned = string.Join("\n", s.Lines);
            Assert.Contains("[audio] Prisoner(Clone) 1: play PrisonerLoop loop", spawned);
            Assert.Contains("[audio] Butcher(Clone): play ButcherLoop loop", spawned);
            // Two prisoners were created: 1 is in the yard and 0 waits in the pool.
            Assert.Equal(new[] { "Prisoner(Clone) 0" }, Pool.Select(n => n.name));
            NPC prisoner = Npc("Prisoner(Clone) 1"), butcher = Npc("Butcher(Clone)");
            Assert.True(At(GameObject.Find("PrisonerSpawn").transform.position, prisoner.Position));
            Assert.True(At(GameObject.Find("ButcherSpawn").transform.position, butcher.Position));
            Assert.True(prisoner.Animator.GetBool("Idle") && butcher.Animator.GetBool("Idle"));
            var scare = Object.FindObjectOfType<AIScriptScaryObject>();

            // At 1.1 s the prisoner walks and the butcher is in a Move command with his agent
            // stopped.
            s.Run("wait 1.1");
            Assert.True(prisoner.Animator.GetBool("Walk") && prisoner.Position.x > -3.9f);
            Assert.Equal(ECommandType.Move, Command(butcher));
            float x = butcher.Position.x;
            Assert.True(x < 4f && butcher.NavMeshAgent.isStopped);
            s.Run("wait 0.1");
            // At 1.2 s he has covered 0.6 m west although the agent stays stopped.
            Assert.Equal(x - 0.6f, butcher.Position.x, 2);
            // At 2.5 s the prisoner screams and faces the shed door within 10 degrees.
            Assert.Contains("[audio] Prisoner(Clone) 1: one-shot PrisonerScream", s.Run("wait 1.3"));
            Assert.True(prisoner.Animator.GetBool("Scare"));
            Vector3 toShed = GameObject.Find("ShedDoor").transform.position - prisoner.Position;
            Assert.True(Vector3.Angle(prisoner.Forward, new Vector3(toShed.x, 0, toShed.z)) < 10f);
            // At 3.3 s the shed door opens and the prisoner runs.
            Assert.Contains("[audio] ShedDoor: one-shot DoorOpen", s.Run("wait 0.8"));
            Assert.True(prisoner.Animator.GetBool("Run") && GameObject.Find("ShedDoor").GetComponent<Animator>().GetBool("open"));
            s.Run("wait 0.6");
            // At 3.9 s the prisoner waits, the yard light is on, the lantern is gone and the
            // butcher's first attack starts.
            Assert.Equal(ECommandType.Wait, Command(prisoner));
            Assert.True(GameObject.Find("YardLight") != null && GameObject.Find("Lantern") == null);
            Assert.Equal(1, butcher.Animator.GetInteger("Attack"));
            // At 4.5 s the shed door closes, and at 5.1 s the butcher's second attack starts.
            Assert.Contains("[audio] ShedDoor: one-shot DoorClose", s.Run("wait 0.6"));
            s.Run("wait 0.6");
            Assert.Equal(2, butcher.Animator.GetInteger("Attack"));
            s.Run("wait 3.5");
            // The script still runs at 8.6 s and has ended by 9.0 s.
            Assert.True(scare.IsRunning);
            s.Run("wait 0.4");
            Assert.False(scare.IsRunning);
        }

        [Fact]
        public void DeadKillsWithOrWithoutRagdollAndAddForceThrowsTheRagdollOrOneDragPoint()
        {
            var s = Scene();
            NPC prisoner = Npc("Prisoner(Clone) 1"), butcher = Npc("Butcher(Clone)");
            // At 4.5 s the prisoner dies as a ragdoll: animator off, chest no longer kinematic.
            Assert.Contains("[audio] Prisoner(Clone) 1: one-shot PrisonerDeath", s.Run("wait 4.5"));
            Assert.False(prisoner.IsAlive || prisoner.Animator.enabled || Part<Rigidbody>(prisoner, "Hips/Chest").isKinematic);
            Transform head = prisoner.transform.Find("Hips/Chest/Head");
            Assert.False(head.Find("HeadMesh").gameObject.activeSelf);
            Assert.True(head.Find("HeadStump").gameObject.activeSelf && head.Find("NeckBlood").gameObject.activeSelf);
            // The head mesh gives way to the stump and blood, and its joint breaks at a force of
            // 1.
            Assert.Equal(1f, head.GetComponent<CharacterJoint>().breakForce);

            // At 5.1 s the head moves toward MarkThrow while the chest is still, so the force went
            // to one drag point.
            s.Run("wait 0.6");
            Vector3 toThrow = GameObject.Find("MarkThrow").transform.position - prisoner.Position;
            Assert.True(Vector3.Angle(head.GetComponent<Rigidbody>().velocity, toThrow) < 5f);
            Assert.Equal(Vector3.zero, Part<Rigidbody>(prisoner, "Hips/Chest").velocity);

            // By 8.4 s the chained prisoner has died, and every body of its ragdoll moves
            // horizontally toward MarkThrowC.
            string deaths = s.Run("wait 3.3");
            NPC chained = Npc("Prisoner(Clone) 0");
            Assert.Contains("[audio] Prisoner(Clone) 0: one-shot PrisonerDeath", deaths);
            Vector3 toThrowC = GameObject.Find("MarkThrowC").transform.position - chained.Position;
            Assert.All(chained.Ragdoll.Rigidbodies, r => Assert.True(Vector3.Angle(new Vector3(r.velocity.x, 0, r.velocity.z), toThrowC) < 5f));
            // The butcher dies without ragdoll or sound: his animator plays Dead and all bodies
            // stay kinematic.
            Assert.DoesNotContain("ButcherDeath", deaths);
            Assert.True(butcher.Animator.GetBool("Dead") && butcher.Animator.enabled && !butcher.IsAlive);
            Assert.All(butcher.Ragdoll.Rigidbodies, r => Assert.True(r.isKinematic));
        }

        [Fact]
        public void TheButcherDragsTheClosestNpcAndDespawnReturnsBothToThePoolReset()
        {
            var s = Scene();
            NPC prisoner = Npc("Prisoner(Clone) 1"), butcher = Npc("Butcher(Clone)");
            // At 6 s the butcher's spring holds the prisoner's chest with these spring and drag
            // values.
            s.Run("wait 6");
            var spring = Part<SpringJoint>(butcher, "Dragger");
            var chest = Part<Rigidbody>(prisoner, "Hips/Chest");
            Assert.Same(chest, spring.connectedBody);
            Assert.Equal((50f, 5f, 0.2f, 10f, 5f), (spring.spring, spring.damper, spring.maxDistance, chest.drag, chest.angularDrag));
            Assert.True(At(spring.transform.position, chest.position));
            s.Run("wait 1.5");
            // At 7.5 s the chest is still on the spring and carried past x = 2.
            Assert.True(At(spring.transform.position, chest.position) && chest.position.x > 2f);

            // At 8.9 s it is released, drag is back to 0 and 0.05, and the butcher is pooled,
            // inactive and silent.
            s.Run("wait 1.4");
            Assert.Null(spring.connectedBody);
            Assert.Equal((0f, 0.05f), (chest.drag, chest.angularDrag));
            Assert.Contains(butcher, Pool);
            Assert.False(butcher.gameObject.activeSelf || butcher.Audio.isPlaying || butcher.Audio.loop);

            // At 9.2 s the prisoner is pooled too, with audio cleared and head, stump and joint
            // reset.
            s.Run("wait 0.3");
            Assert.Contains(prisoner, Pool);
            Assert.False(prisoner.Audio.isPlaying || prisoner.Audio.loop || prisoner.Audio.clip);
            Transform head = prisoner.transform.Find("Hips/Chest/Head");
            Assert.True(head.Find("HeadMesh").gameObject.activeSelf && !head.Find("HeadStump").gameObject.activeSelf);
            Assert.Equal(float.PositiveInfinity, head.GetComponent<CharacterJoint>().breakForce);
            Assert.True(At(new Vector3(0, 0.35f, 0), head.localPosition) && head.GetComponent<Rigidbody>().isKinematic);
        }

        [Fact]
        public void SpawnNpcSpawnsAnotherFromThePoolAndSpawnDecalPassesOn()
        {
            var s = Scene();
            NPC butcher = Npc("Butcher(Clone)");
            // At 8 s prisoner 0 comes from the pool at ChainedSpawn, leaving it empty.
            Assert.Contains("[audio] Prisoner(Clone) 0: play PrisonerLoop loop", s.Run("wait 8"));
            NPC chained = Npc("Prisoner(Clone) 0");
            Assert.True(At(GameObject.Find("ChainedSpawn").transform.position, chained.Position));
            Assert.Empty(Pool);
            // The butcher is on SpawnDecal here and has moved on to Dead 0.35 s later.
            Assert.Equal(ECommandType.SpawnDecal, Command(butcher));
            s.Run("wait 0.35");
            Assert.Equal(ECommandType.Dead, Command(butcher));
        }

        [Fact]
        public void TouchingTheChainsawRunsItsEffectsUntilTheContactEndsAndFinishedEffectsReturnToThePool()
        {
            var s = Scene();
            // The true argument includes effects that are still inactive.
            GameplayEffect[] effects = Npc("Butcher(Clone)").GetComponentsInChildren<NPCChainSaw>()[0].GetComponentsInChildren<GameplayEffect>(true);
            // Effects are off at 3.4 s, on and running at 3.9 and 5.4 s, off again at 6.4 s.
            s.Run("wait 3.4");
            Assert.All(effects, e => Assert.False(e.gameObject.activeSelf));
            s.Run("wait 0.5");
            Assert.All(effects, e => Assert.True(e.gameObject.activeSelf && !e.IsFinished));
            s.Run("wait 1.5");
            Assert.All(effects, e => Assert.True(e.gameObject.activeSelf));
            s.Run("wait 1");
            Assert.All(effects, e => Assert.False(e.gameObject.activeSelf));

            var pool = Object.FindObjectOfType<EffectManager>();
            // Takes the first prefab and an instance of it from the pool.
            GameplayEffect blood = ((GameplayEffect[])SceneKit.Get(pool, "Prefabs"))[0], splash = pool.GetEffect(blood);
            splash.Activate();
            // After 0.6 s the finished instance is inactive and the pool hands back the same one.
            s.Run("wait 0.6");
            Assert.False(splash.gameObject.activeSelf);
            Assert.Same(splash, pool.GetEffect(blood));
        }

        [Fact]
        public void ThePatrollingEnemyOpensTheHallDoorThroughItsActivatorStopsHalfASecondAndWalksOn()
        {
            // The enemy stays active and the player doesn't move.
            var s = new Session("House");
            var door = GameObject.Find("HallDoor").GetComponent<Animator>();
            string output = "";
            // Polls for up to 18 s; output keeps only the last step, the one in which the door
            // opened, so its sound is there.
            for (int i = 0; i < 600 && !door.GetBool("open"); i++)
                output = s.Run("wait 0.03");
            Assert.Contains("[audio] HallDoor: one-shot DoorOpen", output);
            var zombie = GameObject.Find("Zombie").GetComponent<Enemy>();
            Vector3 at = zombie.Position;
            // 0.45 s later the enemy is stopped where it was; 0.75 s after the door it has moved
            // more than 0.1 m along -z.
            s.Run("wait 0.45");
            Assert.True(zombie.NavMeshAgent.isStopped && At(at, zombie.Position));
            s.Run("wait 0.3");
            Assert.False(zombie.NavMeshAgent.isStopped);
            Assert.True(zombie.Position.z < at.z - 0.1f);
        }
    }
}
