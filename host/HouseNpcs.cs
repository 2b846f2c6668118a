// The House's scripted NPC scene (README, "NPC scene"): a scare in the hall whose trigger spawns a
// prisoner and a butcher in the yard behind the house; their spawn points' scripts use every
// command type; the prisoners are pooled, the butcher is instantiated when first needed. Also the
// effect pool and the kitchen door the enemy opens through its activator.
using System.Collections.Generic;
using Game;
using Game.Gameplay;
using Game.Gameplay.AI;
using UnityEngine;
using UnityEngine.AI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        static partial void HouseNpcs(HouseParts h)
        {
            Transform yard = Obj("Yard", h.Rooms["Hall"].parent).transform;
            // The floor box is 0.1 thick and centred at y -0.05, so its top is at y 0; it spans z
            // -12 to -6 and x -6 to 6.
            Box("Floor", yard, new Vector3(0, -0.05f, -9), new Vector3(12, 0.1f, 6));
            var marks = new Dictionary<string, Transform>();
            // Named marks for the scripts' destinations, looked up by name below.
            foreach (var (name, x, z) in new[] { ("MarkA1", -2f, -8f), ("MarkA2", -1f, -11f), ("MarkB1", 1f, -10f), ("MarkB2", -0.3f, -11f),
                ("MarkB3", 4f, -9f), ("MarkThrow", -5f, -11f), ("MarkThrowC", 5f, -6f) })
                marks[name] = Obj(name, yard, new Vector3(x, 0, z)).transform;
            string[] door = { "open:Bool", "interaction:Bool" };
            // The shed door stands at z -11.9, near the back edge of the yard floor.
            var shed = Usable<OpenableInteractiveObject>("ShedDoor", yard, -3, 1, -11.9f, new Vector3(1, 2, 0.1f), door, "m_OpenSound", Clip("DoorOpen"), "m_CloseSound", Clip("DoorClose"));
            // The lamp's light is an inactive effect object and the target of the prisoner's
            // ActivateObject command; the lantern starts active and is the target of
            // DeactivateObject.
            GameObject light = EffectObject("YardLight", Obj("YardLamp", yard, new Vector3(-1, 2.5f, -11.5f)).transform, 0f);
            GameObject lantern = Obj("Lantern", yard, new Vector3(-1.5f, 0.3f, -11.5f));

            // The chained prisoner is not among the scare's spawn points; the butcher's SpawnNPC
            // command names it. WalkTo, RunTo and RotateTo get a duration of -1 in every script
            // here, and the other commands a fixed one.
            NPCSpawnPoint chained = NpcSpawn("ChainedSpawn", yard, 4, -7, 180, ENPCType.NPCPrisoner,
                Cmd(ECommandType.Idle, 0.3f),
                Cmd(ECommandType.AddForce, 0.3f, "DragPoint", DragPoint.EDragPoint.LegLeft, "Destination", marks["MarkThrowC"], "Speed", 3f),
                Cmd(ECommandType.Wait, 0.5f),
                Cmd(ECommandType.Despawn, 0f));
            // Interact with the shed comes twice: first with IsOpen true, and later with IsOpen
            // false, after the Wait that has IsOutOfFOV set.
            NPCSpawnPoint prisoner = NpcSpawn("PrisonerSpawn", yard, -4, -8, 90, ENPCType.NPCPrisoner,
                Cmd(ECommandType.Idle, 0.5f),
                Cmd(ECommandType.WalkTo, -1f, "Destination", marks["MarkA1"]),
                Cmd(ECommandType.Wait, 0.3f),
                Cmd(ECommandType.RotateTo, -1f, "Destination", shed.transform, "Speed", 8f),
                Cmd(ECommandType.Fear, 0.6f, "Sound", Clip("PrisonerScream"), "Is3DSound", true),
                Cmd(ECommandType.Interact, 0f, "Interaction", shed, "IsOpen", true),
                Cmd(ECommandType.RunTo, -1f, "Destination", marks["MarkA2"]),
                Cmd(ECommandType.ActivateObject, 0f, "GameObject", light),
                Cmd(ECommandType.DeactivateObject, 0f, "GameObject", lantern),
                Cmd(ECommandType.Wait, 0.5f, "IsOutOfFOV", true),
                Cmd(ECommandType.Interact, 0f, "Interaction", shed, "IsOpen", false),
                Cmd(ECommandType.Dead, 0.6f, "UseRagdoll", true, "RemoveBodyparts", true),
                Cmd(ECommandType.AddForce, 0.3f, "DragPoint", DragPoint.EDragPoint.Head, "Destination", marks["MarkThrow"], "Speed", 4f),
                Cmd(ECommandType.Wait, 3.5f),
                Cmd(ECommandType.Despawn, 0f));
            // The butcher's script uses Attack values 1 and 2, drags by the chest, and after its
            // walk to MarkB3 spawns from the chained prisoner's spawn point.
            NPCSpawnPoint butcher = NpcSpawn("ButcherSpawn", yard, 4, -10, 270, ENPCType.NPCButcher,
                Cmd(ECommandType.Idle, 1f),
                Cmd(ECommandType.Move, 0.5f, "Destination", marks["MarkB1"]),
                Cmd(ECommandType.WalkTo, -1f, "Destination", marks["MarkB2"], "Speed", 2.5f),
                Cmd(ECommandType.RotateTo, -1f, "Destination", marks["MarkA2"], "Speed", 8f),
                Cmd(ECommandType.Wait, 1.3f),
                Cmd(ECommandType.Attack, 1f, "Attack", 1),
                Cmd(ECommandType.AttackFloor, 1f, "Attack", 2),
                Cmd(ECommandType.DragNPC, 0f, "DragPoint", DragPoint.EDragPoint.Chest),
                Cmd(ECommandType.WalkTo, -1f, "Destination", marks["MarkB3"], "Speed", 2f),
                Cmd(ECommandType.SpawnNPC, 0f, "SpawnPoint", chained),
                Cmd(ECommandType.SpawnDecal, 0.3f),
                Cmd(ECommandType.Dead, 0.5f, "IsSilent", true),
                Cmd(ECommandType.Despawn, 0f));

            GameObject scare = Obj("YardScare", h.Rooms["Hall"], new Vector3(4.8f, 1, -5.3f));
            // The trigger allows one activation, and the scare itself is of the Once type with
            // Activations from 1 to 2.
            Add<Trigger>(Zone("YardScareTrigger", scare.transform, Vector3.zero, new Vector3(1.2f, 2, 1)), "m_MaxActivations", 1);
            Add<AIScriptScaryObject>(scare, "m_Spawnpoints", new[] { prisoner, butcher }, "m_ActivationType", ScaryObject.EActivationType.Once,
                "m_Activations", new IntRange { Min = 1, Max = 2 }, "m_Range", new FloatRange(), "m_EnemyCondition", new ScaryObject.EnemyCondition(),
                "m_Breathing", new ScaryObject.PlayerBreathing(), "m_CameraShake", new ScaryObject.PlayerCameraShake(), "m_ActivationSound", Clip("YardScream"));

            var hallDoor = Usable<OpenableInteractiveObject>("HallDoor", h.Rooms["Kitchen"], 1, 1, 0, new Vector3(1.2f, 2, 0.1f), door,
                "m_IsUsableByAI", true, "m_IsResetable", true, "m_ItemNameTextID", 500, "m_OpenSound", Clip("DoorOpen"), "m_CloseSound", Clip("DoorClose"));
            // As with the kitchen door, this door's box becomes a trigger; a separate activator
            // zone with the same centre and 1.2 depth hands the door to the AI.
            hallDoor.GetComponent<BoxCollider>().isTrigger = true;
            Add<AIInteractiveObjectActivator>(Zone("HallDoorActivator", h.Rooms["Kitchen"], new Vector3(1, 1, 0), new Vector3(1.2f, 2, 1.2f)), "m_InteractiveObject", hallDoor);

            GameplayEffect blood = EffectPrefab("Blood", 0.5f);
            Set(h.Director.GetComponentInChildren<EffectManager>(), "Prefabs", new[] { blood });
            // The prisoner prefab pre-caches 2, matching the two prisoner spawn points; the
            // butcher's pre-cache is 0.
            Set(h.Director.GetComponentInChildren<SpawnManager>(), "m_NPCPrefabs", new[] { NpcPrefab("Prisoner", ENPCType.NPCPrisoner, 2), NpcPrefab("Butcher", ENPCType.NPCButcher, 0) });
        }

        static AIScriptCommandData Cmd(ECommandType type, float duration, params object[] fields)
        {
            // Type and duration are set directly; the remaining arguments are name/value pairs
            // that Set applies to the command data.
            return Set(new AIScriptCommandData { Type = type, Duration = duration }, fields);
        }

        static NPCSpawnPoint NpcSpawn(string name, Component parent, float x, float z, float yaw, ENPCType type, params AIScriptCommandData[] script)
        {
            // Spawn points stand at y 0 with the given yaw; the script array is wrapped in an
            // AIScriptDataList.
            return Set(Point<NPCSpawnPoint>(name, parent, x, 0, z, yaw), "m_NPCType", type, "m_ScriptData", new AIScriptDataList { Data = script });
        }

        static GameplayEffect EffectPrefab(string name, float lifetime)
        {
            // The effect object is built inside Engine.Prefab's builder, with a pre-cache of 2,
            // and the prefab's GameplayEffect is returned.
            return Engine.Prefab(() => Add<GameplayEffect>(Obj(name), "m_Lifetime", lifetime, "m_PreCacheAmount", 2).gameObject).GetComponent<GameplayEffect>();
        }

        /// <summary>
        /// An NPC: capsule, agent, animator with the commands' parameters, a ragdoll (hips, chest,
        /// separable head, arm) with drag points, a dragger; the butcher holds a chainsaw.
        /// </summary>
        static NPC NpcPrefab(string name, ENPCType type, int preCache)
        {
            return Engine.Prefab(() =>
            {
                GameObject go = Obj(name);
                var body = Add<CapsuleCollider>(go);
                // Centre 0.9 and height 1.8 put the capsule's bottom at the NPC's origin and its
                // top at 1.8.
                body.center = new Vector3(0, 0.9f, 0);
                body.height = 1.8f;
                body.radius = 0.4f;
                Audio(go);
                Add<NavMeshAgent>(go);
                Animated(go, "Idle:Bool", "Walk:Bool", "Run:Bool", "Attack:Int", "Scare:Bool", "Dead:Bool");
                Add<AIScriptCommandManager>(go);
                // Limb offsets are local: the hips at 1, the chest 0.35 above them, the head 0.35
                // above the chest, and the right arm 0.3 to the side of the chest. The hips get no
                // drag point and carry the Ragdoll.
                Rigidbody hips = Limb("Hips", go.transform, new Vector3(0, 1, 0), null);
                Add<Ragdoll>(hips.gameObject);
                Rigidbody chest = Limb("Chest", hips, new Vector3(0, 0.35f, 0), DragPoint.EDragPoint.Chest);
                Add<Bodypart>(chest.gameObject);
                Add<Bodypart>(Limb("ArmRight", chest, new Vector3(0.3f, 0, 0), DragPoint.EDragPoint.ArmRight).gameObject);
                Rigidbody head = Limb("Head", chest, new Vector3(0, 0.35f, 0), DragPoint.EDragPoint.Head);
                // Only the head gets a CharacterJoint, connected to the chest.
                Add<CharacterJoint>(head.gameObject).connectedBody = chest;
                GameObject stump = Obj("HeadStump", head), wound = EffectObject("NeckBlood", head, 1f);
                stump.SetActive(false);
                // ToHide gets HeadMesh, ToShow gets the stump that starts inactive, and Effects
                // gets the inactive NeckBlood effect with lifetime 1.
                Add<SeparableBodypart>(head.gameObject, "ToHide", new[] { Obj("HeadMesh", head) }, "ToShow", new[] { stump },
                    "Effects", new[] { wound.GetComponent<GameplayEffect>() });
                // The dragger sits 0.6 in front of the NPC at height 1, with a Rigidbody and a
                // SpringJoint beside the RigidbodyDragger.
                GameObject dragger = Obj("Dragger", go.transform, new Vector3(0, 1, 0.6f));
                Add<Rigidbody>(dragger);
                Add<SpringJoint>(dragger);
                Add<RigidbodyDragger>(dragger);
                // Only the butcher gets a chainsaw: tagged Weapon, a kinematic 0.2 by 0.2 by 0.5
                // box, with Sparks and Smoke effects that stay active.
                if (type == ENPCType.NPCButcher)
                {
                    GameObject saw = Obj("NPCChainsaw", go.transform, new Vector3(0, 1, 0.6f));
                    saw.tag = "Weapon";
                    Add<BoxCollider>(saw).size = new Vector3(0.2f, 0.2f, 0.5f);
                    Add<Rigidbody>(saw).isKinematic = true;
                    EffectObject("Sparks", saw.transform, 0.3f, true);
                    EffectObject("Smoke", saw.transform, 0.5f, true);
                    Add<NPCChainSaw>(saw);
                }
                // NPC is added last, after the collider, agent, animator, ragdoll and dragger; its
                // clip names come from the prefab name, such as PrisonerLoop.
                Add<NPC>(go, "m_NPCType", type, "m_LoopSound", Clip(name + "Loop"), "m_PreCacheAmount", preCache, "m_DeathSounds", Sounds(name + "Death", 1));
                return go;
            }).GetComponent<NPC>();
        }

        static Rigidbody Limb(string name, Component parent, Vector3 at, DragPoint.EDragPoint? drag)
        {
            GameObject go = Obj(name, parent, at);
            // Each limb is a 0.25 cube on a kinematic Rigidbody; a DragPoint is added only when a
            // drag type is given.
            Add<BoxCollider>(go).size = Vector3.one * 0.25f;
            var rb = Add<Rigidbody>(go);
            rb.isKinematic = true;
            if (drag.HasValue) Add<DragPoint>(go).Type = drag.Value;
            return rb;
        }

        static GameObject EffectObject(string name, Component parent, float lifetime, bool active = false)
        {
            GameObject go = Obj(name, parent);
            Add<GameplayEffect>(go, "m_Lifetime", lifetime);
            // Effects start inactive unless active is true.
            go.SetActive(active);
            return go;
        }
    }
}
