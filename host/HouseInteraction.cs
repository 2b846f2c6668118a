// The House's interactive objects (README, "Interaction objects"): doors, a drawer, a locked door,
// a cupboard blocked by a hanging plank, a switch with its remote shutters, the way out with its
// extra padlock, Dark mode's candles; the items get their names, sounds and shine.
using Game;
using Game.Gameplay;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        static partial void HouseInteraction(HouseParts h)
        {
            Transform hall = h.Rooms["Hall"];
            string[] door = { "open:Bool", "interaction:Bool" };
            // tall is thin on x, for doors in the side walls at x = ±5.85; wide is thin on z, for
            // the front wall at z = -5.85.
            Vector3 tall = new Vector3(0.1f, 2, 1), wide = new Vector3(1, 2, 0.1f);
            Usable<OpenableInteractiveObject>("Door", hall, -5.85f, 1, -4, tall, door, "m_IsUsableByAI", true, "m_ItemNameTextID", 110,
                "m_OpenSound", Clip("DoorOpen"), "m_CloseSound", Clip("DoorClose"));
            Usable<AnimatedInteractiveObject>("Drawer", hall, 5.75f, 1, -4, new Vector3(0.3f, 0.3f, 0.6f), new[] { "interaction:Bool" },
                "m_ItemNameTextID", 111, "m_ActivationSound", Clip("DrawerSlide"));
            Usable<OpenableInteractiveObject>("LockedDoor", hall, -5.85f, 1, -2, tall, door, "m_ItemNameTextID", 112, "m_ActivationItemID", "key",
                "m_ActivationHintTextID", 113, "m_ActivationTextTextID", 114, "m_OpenSound", Clip("DoorOpen"), "m_CloseSound", Clip("DoorClose"));
            // The plank has no Animator because its parameters are null; its Rigidbody is
            // kinematic and without gravity, so physics leaves it where it was placed.
            var plank = Usable<HangingInteractiveObject>("Plank", hall, 5.7f, 1.2f, -2, new Vector3(0.1f, 0.15f, 1.2f), null,
                "m_FinishAfterActivation", true, "m_ItemNameTextID", 116, "m_BlockingTextID", 117, "m_ActivationSound", Clip("PlankFall"));
            var body = Add<Rigidbody>(plank.gameObject);
            body.isKinematic = true;
            body.useGravity = false;
            // The cupboard lists the plank as its blocker.
            Usable<OpenableInteractiveObject>("Cupboard", hall, 5.85f, 1, -2, tall, door, "m_ItemNameTextID", 115, "m_ActivationHintTextID", 126, "m_Blockers", new InteractiveObject[] { plank },
                "m_OpenSound", Clip("CupboardOpen"), "m_CloseSound", Clip("CupboardClose"));
            var shutters = new InteractiveObject[2];
            // i * 9 - 4.5 puts the two shutters at x = -4.5 and 4.5 in the front wall; both become
            // the switch's remotely controlled items.
            for (int i = 0; i < 2; i++)
                shutters[i] = Usable<OpenableInteractiveObject>("Shutter", hall, i * 9 - 4.5f, 1.6f, -5.85f, new Vector3(1, 1, 0.1f), door,
                    "m_IsRemotelyControledItem", true, "m_ItemNameTextID", 119, "m_OpenSound", Clip("ShutterUp"), "m_CloseSound", Clip("ShutterDown"));
            Usable<InteractiveObject>("Switch", hall, -1.5f, 1.3f, -5.87f, new Vector3(0.15f, 0.15f, 0.06f), null, "m_ItemNameTextID", 118,
                "m_RemotelyControlledItems", shutters, "m_ActivationSound", Clip("Click"));
            // The padlock needs the key and blocks the exit door; its DifficultyControlledItem has
            // a minimum difficulty of Hard.
            var padlock = Usable<InteractiveObject>("Padlock", hall, 0.4f, 1.1f, -5.75f, new Vector3(0.2f, 0.2f, 0.1f), null, "m_ItemNameTextID", 122,
                "m_ActivationItemID", "key", "m_FinishAfterActivation", true, "m_ActivationHintTextID", 124, "m_BlockingTextID", 123);
            Add<DifficultyControlledItem>(padlock.gameObject, "m_MinDifficulty", EDifficulty.Hard);
            // wide plus 0.2 on x makes the exit box 1.2 by 2 by 0.1. It needs the hammer, lists
            // the padlock as blocker and is set as the director's final object.
            var exit = Usable<OpenableInteractiveObject>("ExitDoor", hall, 0, 1, -5.85f, wide + new Vector3(0.2f, 0, 0), door, "m_ItemNameTextID", 120,
                "m_ActivationItemID", "hammer", "m_FinishAfterActivation", true, "m_ActivationHintTextID", 121, "m_ActivationTextTextID", 125,
                "m_Blockers", new InteractiveObject[] { padlock }, "m_OpenSound", Clip("FrontDoorOpen"));
            Set(h.Director, "m_FinalObject", exit);
            // The candles carry only a game-mode item for Dark mode.
            Add<GameModeControlledItem>(Obj("Candles", hall, new Vector3(5.75f, 1.3f, -4.4f)), "m_GameMode", EGameMode.Dark);

            // Every item spawn point under the kitchen, at any depth, is set to shine after
            // spawning.
            foreach (ItemSpawnPoint point in h.Rooms["Kitchen"].GetComponentsInChildren<ItemSpawnPoint>())
                Set(point, "m_IsShiningAfterSpawn", true);
            // Each row holds the room, the child name of an existing item, its name text ID, its
            // chance to attract the AI on drop, and whether it gets a shine child; the Teddy's
            // chance is 0, the Vase's 1.
            foreach (var (room, name, text, chance, shine) in new[] { ("Hall", "Key", 100, 0.3f, true), ("Hall", "Hammer", 101, 0.5f, false),
                ("Hall", "Teddy", 102, 0f, false), ("LivingRoom", "Vase", 103, 1f, true) })
            {
                GameObject item = h.Rooms[room].Find(name).gameObject;
                Audio(item);
                // Sound clip names come from the item name: Key gets KeyTake, KeyDrop and KeyUse.
                Set(item.GetComponent<CollectableInteractiveObject>(), "m_ItemNameTextID", text, "m_AttractAIOnDropChance", chance,
                    "m_TakeSound", Clip(name + "Take"), "m_DropSound", Clip(name + "Drop"), "m_ActivationSound", Clip(name + "Use"));
                if (shine)
                    Add<AnimatedShiningObject>(Animated(Obj("Shine", item.transform), "on:Bool").gameObject);
            }
        }

        /// <summary>An interactive object of type T on the Interact layer: its box, its own AudioSource and, if given, its Animator's parameters.</summary>
        static T Usable<T>(string name, Transform room, float x, float y, float z, Vector3 size, string[] parameters, params object[] fields) where T : InteractiveObject
        {
            // T is added last, onto an object that already has its box, layer, AudioSource and any
            // Animator, and it receives the name/value field pairs.
            GameObject go = Box(name, room, new Vector3(x, y, z), size);
            go.layer = LayerMask.NameToLayer("Interact");
            Audio(go);
            if (parameters != null) Animated(go, parameters);
            return Add<T>(go, fields);
        }
    }
}
