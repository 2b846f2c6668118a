// The House's scares (README, "Scares"): in the living room a whisper with its trigger, knocks
// the scary-object manager starts by range and look, the dungeon zone with hanging bodies; in the
// kitchen a door scare on the pantry door, a shelf scare that throws a pot and pushes a hanging
// lamp, and a bucket on the floor.
using Game;
using Game.Gameplay;
using UnityEngine;
using static Host.SceneKit;
using Activation = Game.Gameplay.ScaryObject.EActivationType;

namespace Host
{
    public static partial class Scenes
    {
        static partial void HouseScares(HouseParts h)
        {
            Transform living = h.Rooms["LivingRoom"], kitchen = h.Rooms["Kitchen"];
            // The whisper has the Immediate type, unlimited activations, a reuse time of 20 to 40,
            // and its own breathing settings in place of the default that Scary sets.
            var whisper = Scary<SoundScaryObject>("Whisper", living, new Vector3(-2.4f, 2.5f, 2.6f), Activation.Immediate, "Sting", 0,
                "m_SoundData", Voices("Murmur", "Giggle", 0.5f), "m_ReuseTime", new FloatRange(20, 40), "m_Breathing", new ScaryObject.PlayerBreathing { Duration = 3, Delay = 0.5f });
            // The trigger sits 1.5 below the whisper, so with the whisper at y 2.5 in the room the
            // box is centred at 1.
            Add<Trigger>(Zone("WhisperTrigger", whisper, new Vector3(0, -1.5f, 0), new Vector3(1.2f, 2, 1.2f)), "m_MaxActivations", 1);
            // Knocks have the Rare type, exactly one activation and a Range of 0 to 3. The look-at
            // point is set afterwards because it is a child of the knocks object itself.
            var knocks = Scary<SoundScaryObject>("Knocks", living, new Vector3(-2.5f, 2, 5.5f), Activation.Rare, "Thud", 1,
                "m_SoundData", Voices("Knock", "Scratch", 0.7f), "m_ReuseTime", new FloatRange(20, 40), "m_Range", new FloatRange(0, 3));
            Set(knocks, "m_LookAt", Obj("KnocksLookAt", knocks, new Vector3(0, -0.5f, 0.4f)).transform);

            GameObject dungeon = Zone("Dungeon", living, new Vector3(-4.8f, 1, 2.7f), new Vector3(2.4f, 2, 1.8f));
            Add<DungeonAnimatedZone>(dungeon);
            // Two hanging bodies inside the dungeon zone, each its own trigger box with an Int
            // state parameter.
            foreach (Vector3 at in new[] { new Vector3(-0.4f, 1.2f, -0.3f), new Vector3(0.8f, 1.2f, 0.4f) })
                Add<HangingBody>(Animated(Zone("HangingBody", dungeon.transform, at, new Vector3(0.4f, 1.4f, 0.4f)), "state:Int").gameObject);

            var door = Usable<OpenableInteractiveObject>("PantryDoor", kitchen, 2.5f, 1, 5.85f, new Vector3(1, 2, 0.1f), new[] { "open:Bool", "interaction:Bool" },
                "m_OpenSound", Clip("PantryCreak"), "m_CloseSound", Clip("PantrySlam"));
            // The pantry scare acts on the pantry door, has the Often type with unlimited
            // activations, and its enemy condition asks for IsDifferentFloor.
            var pantry = Scary<InteractionScaryObject>("PantryScare", kitchen, new Vector3(2.5f, 2.5f, 5.4f), Activation.Often, "Draft", 0,
                "m_Interaction", door, "m_EnemyCondition", new ScaryObject.EnemyCondition { IsDifferentFloor = true });
            Add<Trigger>(Zone("PantryTrigger", pantry, new Vector3(0, -1.5f, -0.8f), new Vector3(1.2f, 2, 1)));

            Box("Shelf", kitchen, new Vector3(5.8f, 1.35f, 3.5f), new Vector3(0.4f, 0.1f, 0.8f));
            // The shelf's top is at 1.35 + 0.05 = 1.4, and the 0.2 pot centred at 1.5 has its
            // bottom at 1.4, so the pot sits on the shelf; its body is kinematic.
            Rigidbody pot = Body(Box("Pot", kitchen, new Vector3(5.8f, 1.5f, 3.5f), Vector3.one * 0.2f), true);
            // The lamp's trigger box hangs 0.7 below it and is 1.1 tall; as a
            // HangingNoiseMakingItem, the lamp gets a kinematic Rigidbody.
            GameObject lamp = Noisy<HangingNoiseMakingItem>("Lamp", kitchen, new Vector3(4.2f, 2.4f, 2.2f), new Vector3(0, -0.7f, 0), new Vector3(0.5f, 1.1f, 0.5f), "LampCrash");
            // Each ObjectData pairs an object with a ForcePoint and a Force. The pot's point is
            // 1.2 along -x and 0.3 higher, with force 4; the lamp's point is 1 along -x at the
            // same height, with force 1.
            var shelf = Scary<PhysicalScaryObject>("ShelfScare", kitchen, new Vector3(5.5f, 2.5f, 3.5f), Activation.Normal, "Crash", 0,
                "m_EnemyCondition", new ScaryObject.EnemyCondition { MinDistance = 2, CleanTarget = true, TeleportEnemy = true },
                "m_CameraShake", new ScaryObject.PlayerCameraShake { Duration = 1, Delay = 0.3f }, "Data", new[]
                {
                    new PhysicalScaryObject.ObjectData { GameObject = pot.gameObject, ForcePoint = Obj("PotTarget", kitchen, new Vector3(4.6f, 1.8f, 3.5f)).transform, Force = 4 },
                    new PhysicalScaryObject.ObjectData { GameObject = lamp, ForcePoint = Obj("LampTarget", kitchen, new Vector3(3.2f, 2.4f, 2.2f)).transform, Force = 1 },
                });
            Add<Trigger>(Zone("ShelfTrigger", shelf, new Vector3(-0.2f, -1.5f, 0), new Vector3(1.4f, 2, 1)));

            // The bucket is not a hanging item, so its Rigidbody is not kinematic; its trigger is
            // centred on it and larger than its 0.3 box.
            Noisy<NoiseMakingItem>("Bucket", kitchen, new Vector3(2.5f, 0.15f, 2.6f), Vector3.zero, new Vector3(0.8f, 0.6f, 0.8f), "BucketClank");
        }

        /// <summary>A scary object of type T with its own AudioSource; activations 0 means unlimited.</summary>
        static T Scary<T>(string name, Transform room, Vector3 at, Activation type, string sound, int activations, params object[] fields) where T : ScaryObject
        {
            // Defaults for every shared field come first, and then Set applies fields, so any pair
            // passed in replaces its default, as the whisper's breathing does. activations is used
            // for both Min and Max.
            GameObject go = Obj(name, room, at);
            Audio(go);
            T scary = Add<T>(go, "m_ActivationType", type, "m_ActivationSound", Clip(sound), "m_Activations", new IntRange { Min = activations, Max = activations },
                "m_Range", new FloatRange(), "m_EnemyCondition", new ScaryObject.EnemyCondition(), "m_Breathing", new ScaryObject.PlayerBreathing(),
                "m_CameraShake", new ScaryObject.PlayerCameraShake());
            return Set(scary, fields);
        }

        static SoundScaryObject.SoundData[] Voices(string primary, string secondary, float mixAt)
        {
            return new[] { new SoundScaryObject.SoundData { Primary = Clip(primary, 2), Secondary = Clip(secondary, 1), MixAt = mixAt } };
        }

        /// <summary>A trigger box: an area the player walks into.</summary>
        static GameObject Zone(string name, Component parent, Vector3 center, Vector3 size)
        {
            GameObject go = Box(name, parent, center, size);
            go.GetComponent<BoxCollider>().isTrigger = true;
            return go;
        }

        /// <summary>A noise maker: its solid box, a trigger box the player touches, and a Rigidbody (kinematic while it hangs).</summary>
        static GameObject Noisy<T>(string name, Transform room, Vector3 at, Vector3 center, Vector3 size, string sound) where T : NoiseMakingItem
        {
            GameObject go = Box(name, room, at, Vector3.one * 0.3f);
            var trigger = Add<BoxCollider>(go);
            trigger.isTrigger = true;
            trigger.center = center;
            trigger.size = size;
            // Kinematic only when T is exactly HangingNoiseMakingItem; the check compares types,
            // so a subclass of it gets a non-kinematic body.
            Body(go, typeof(T) == typeof(HangingNoiseMakingItem));
            Add<T>(go, "m_Sound", Clip(sound));
            return go;
        }

        static Rigidbody Body(GameObject go, bool kinematic)
        {
            var body = Add<Rigidbody>(go);
            body.isKinematic = kinematic;
            return body;
        }
    }
}
