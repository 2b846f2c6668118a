// The House's hunt (README, "Enemy"): the enemies' idle, alerted and patrol states, their sounds
// and the butcher's chainsaw, the patrol route, the kitchen door on an off-mesh link the enemy
// opens, the kill zone under the hall gate, and the revive panel on the respawn view.
using System;
using System.Reflection;
using Game;
using Game.GUI;
using Game.Gameplay;
using Game.Gameplay.AI;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        static partial void HouseHunt(HouseParts h)
        {
            Transform house = h.Rooms["Hall"].parent, hall = h.Rooms["Hall"], living = h.Rooms["LivingRoom"];
            var route = Add<AIWaypointNetwork>(Obj("PatrolRoute", house));
            // Six patrol waypoints, created as children of the route object in the listed order.
            foreach (var (x, z) in new[] { (-3f, 5f), (3f, 5f), (1f, 2f), (1f, -2f), (-1f, -2f), (-1f, 2f) })
                Add<AIPatrolWaypoint>(Obj("PatrolWaypoint", route, new Vector3(x, 0, z)));

            foreach (Enemy enemy in new[] { h.Zombie, h.Butcher })
            {
                GameObject go = enemy.gameObject;
                // The agent's own speed is read before any state is added, and both the patrol and
                // the pursuit state get it as their _speed.
                float speed = go.GetComponent<NavMeshAgent>().speed;
                Set(go.GetComponent<HDK_AIZombieStateMachine>(), "_updateNavAgentSpeed", true, "m_WaypointNetwork", route);
                Add<HDK_AIZombieState_Idle>(go);
                Add<HDK_AIZombieState_Alerted>(go);
                Add<HDK_AIZombieState_Patrol>(go, "_speed", speed);
                Set(go.GetComponent<HDK_AIZombieState_Pursuit>(), "_speed", speed);
                // Clip names come from the object name: an enemy object named Butcher gets
                // ButcherGroan and ButcherStep.
                Add<ComponentAISounds>(go, "m_Speech", AISounds(Clip(go.name + "Groan", 2)), "m_Steps", AISounds(Clip(go.name + "Step", 0.4f)));
            }
            GameObject saw = Obj("Chainsaw", h.Butcher.transform, new Vector3(0.3f, 1, 0.4f));
            Audio(saw);
            Add<Chainsaw>(saw, "m_Sounds", new Chainsaw.Sounds { Start = Clip("ChainsawStart"), Running = Clip("ChainsawRun", 2), Attack = Clip("ChainsawAttack"), Stop = Clip("ChainsawStop") },
                "m_VolumeData", new[] { new VolumeData { Range = new FloatRange(0, 2), Scale = 1 }, new VolumeData { Range = new FloatRange(2, 100), Scale = 0.2f } });

            // Animator parameters are written as name:Type.
            string[] door = { "open:Bool", "interaction:Bool" };
            GameObject link = Obj("KitchenDoorLink", living, new Vector3(0, 0, 5));
            // The link's ends sit 0.6 either side of the door on its local x axis, so the link
            // crosses the door, 1.2 from end to end.
            Set(Add<OffMeshLink>(link), "startTransform", Obj("LinkStart", link.transform, new Vector3(-0.6f, 0, 0)).transform, "endTransform", Obj("LinkEnd", link.transform, new Vector3(0.6f, 0, 0)).transform);
            var kitchenDoor = Usable<OpenableInteractiveObject>("KitchenDoor", link.transform, 0, 1, 0, new Vector3(0.1f, 2, 1.2f), door, "m_IsUsableByAI", true, "m_IsResetable", true,
                "m_ItemNameTextID", 251, "m_OpenSound", Clip("KitchenDoorOpen"), "m_CloseSound", Clip("KitchenDoorClose"));
            // Usable builds a solid box; turning it into a trigger keeps it from physically
            // blocking anything.
            kitchenDoor.GetComponent<BoxCollider>().isTrigger = true;

            var gate = Usable<OpenableInteractiveObject>("Gate", hall, -1, 2.6f, 0, new Vector3(1.2f, 0.6f, 0.2f), door, "m_ItemNameTextID", 250, "m_AttractEnemyChance", 1f,
                "m_AttractivePoint", Zone("GateAttractivePoint", hall, new Vector3(-1, 0, 0), Vector3.one * 0.2f).transform, "m_OpenSound", Clip("GateUp"), "m_CloseSound", Clip("GateDown"));
            // The gate's animator starts with open set to true.
            gate.GetComponent<Animator>().SetBool("open", true);
            // The kill zone sits under the gate, 1.2 wide and 2.8 deep, and is tied to the gate as
            // its activator.
            Add<KillZone>(Zone("KillZone", hall, new Vector3(-1, 1, 1.4f), new Vector3(1.2f, 2, 2.8f)), "m_Activator", gate);

            // Passing true includes inactive children, so the view is found while it is hidden.
            RespawnView respawn = h.Frontend.GetComponentInChildren<RespawnView>(true);
            GameObject panel = Obj("RevivePanel", respawn);
            Add<Image>(panel);
            // The revive panel starts hidden; its Continue button hides it again and unpauses the
            // director.
            panel.SetActive(false);
            Add<MyDie>(respawn.gameObject, "panl2", panel, "xt", Text("TextRevive", panel.transform), "text", respawn.transform.Find("TextRespawn").GetComponent<Text>());
            Text("TextContinue", Button("ButtonRevive", panel.transform, () => panel.SetActive(false), () => h.Director.Pause(false)).transform, "Continue");
        }

        static object AISounds(params AudioClip[] clips)
        {
            // Sounds is a nonpublic nested type, so it is built through reflection, and the result
            // is returned as object.
            return Set(Activator.CreateInstance(typeof(ComponentAISounds).GetNestedType("Sounds", BindingFlags.NonPublic)), "Clips", clips);
        }
    }
}
