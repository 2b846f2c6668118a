// The host's builder of the House scene: the level (README, "House layout"), the input controls,
// the HUD and views, the director with its managers, spawn points and items, the player and the
// two enemies. Each part is a method taking the parts built so far.
using System;
using System.Collections.Generic;
using System.Reflection;
using Game;
using Game.GUI;
using Game.Gameplay;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>The House objects the builder's parts share.</summary>
        sealed class HouseParts
        {
            public GameObject Root;
            public Player Player;
            public Transform CameraHolder;
            public Enemy Zombie, Butcher;
            public GameplayDirector Director;
            public Frontend Frontend;
            public GameObject Screen;
            public readonly Dictionary<string, Transform> Rooms = new Dictionary<string, Transform>();
        }

        /// <summary>
        /// Order matters: HouseInput reads the player and camera holder, HouseDirector reads the
        /// player and both enemies, HouseLevel puts the house under the director, and HouseItems
        /// needs the rooms HouseLevel fills.
        /// </summary>
        static void House()
        {
            var h = new HouseParts { Root = Obj("Scene") };
            Add<GameScene>(h.Root);
            HousePlayer(h);
            h.Zombie = HouseEnemy(h, "Zombie", 1.5f);
            h.Butcher = HouseEnemy(h, "Butcher", 2f);
            HouseInput(h);
            HouseDirector(h);
            HouseLevel(h);
            HouseItems(h);
            HouseFrontend(h);
            Add<Reklamy>(Obj("Reklama")).tag = "Reklama";
            // C# drops every call to a partial method that has no implementing declaration, so
            // each of these runs only where its file defines it. They come last so they see every
            // shared part.
            HouseInteraction(h);
            HouseHiding(h);
            HouseHunt(h);
            HouseWeapons(h);
            HouseScares(h);
            HousePause(h);
            HouseNpcs(h);
            HouseGamepad(h);
        }

        // The parts each later job adds, in a file of its own (HouseInteraction.cs, ...).
        static partial void HouseInteraction(HouseParts h);
        static partial void HouseHiding(HouseParts h);
        static partial void HouseHunt(HouseParts h);
        static partial void HouseWeapons(HouseParts h);
        static partial void HouseScares(HouseParts h);
        static partial void HousePause(HouseParts h);
        static partial void HouseNpcs(HouseParts h);
        static partial void HouseGamepad(HouseParts h);

        static void HousePlayer(HouseParts h)
        {
            // Starts on the first PlayerSpawn point. With the controller's 1.8 height centred on
            // the object, its bottom is at 0.9 − 0.9 = 0, the floor top. The models' feet offset
            // of −0.9 puts them there too.
            GameObject go = Obj("Player", h.Root.transform, new Vector3(-3, 0.9f, -5));
            go.tag = "Player";
            go.layer = LayerMask.NameToLayer("Player");
            var controller = Add<CharacterController>(go);
            controller.height = 1.8f;
            controller.radius = 0.4f;
            controller.stepOffset = 0.5f;
            Audio(go).volume = 0.6f;
            // Eye height is 0.9 + 0.7 = 1.6 above the floor.
            h.CameraHolder = Add<HDK_MouseLook>(Obj("CameraHolder", go.transform, new Vector3(0, 0.7f, 0))).transform;
            GameObject camera = Obj("Camera", h.CameraHolder);
            camera.tag = "MainCamera";
            Add<Camera>(camera);
            Animated(camera, "shake:Bool");
            Add<HDK_WeaponsManager>(Obj("Weapons", camera.transform));
            string[] walking = { "IsWalking:Bool", "IsWalkingLeft:Bool", "IsWalkingRight:Bool" };
            Vector3 feet = new Vector3(0, -0.9f, 0);
            Animator firstPerson = Animated(Obj("FPVModel", go.transform, feet), walking), thirdPerson = Animated(Obj("3PVModel", go.transform, feet), walking);
            // Sounds("Breath", 2) gives clips Breath1 and Breath2. A count of 1 keeps the bare
            // name, PlayerDeath.
            h.Player = Add<Player>(go, "m_ItemHolder", Obj("ItemHolder", camera.transform, new Vector3(0.3f, -0.3f, 0.5f)).transform,
                "m_FPVModel", firstPerson.gameObject, "m_3PVModel", thirdPerson.gameObject, "RedHand", Obj("RedHand", camera.transform),
                "m_BreathingData", new Player.Breating { Sounds = Sounds("Breath", 2) }, "m_DeathSounds", Sounds("PlayerDeath", 1));
            Add<HDK_PlayerHealth>(go);
            Add<HDK_DigitalCamera>(go);
            Add<PlayerAnimationComponent>(go, "m_FirstPerson", firstPerson, "m_ThirdPerson", thirdPerson);
            Add<InteractiveObjectSensor>(go);
            Add<HDK_CameraStates>(go)._HeadBobController = Add<HeadBobController>(camera);
            // The ground type names match the floor tags set in HouseLevel. Only Wood has a
            // cracking sound.
            Add<HDK_Footsteps>(go).GroundTypes.AddRange(new[]
            {
                new GroundType { name = "Wood", footstepsounds = Sounds("WoodStep", 2), crackingSound = Sounds("WoodCrack", 1) },
                new GroundType { name = "Tiles", footstepsounds = Sounds("TilesStep", 2) },
            });
        }

        /// <summary>An enemy, inactive until the spawn manager spawns it.</summary>
        static Enemy HouseEnemy(HouseParts h, string name, float speed)
        {
            // Starts on the kitchen EnemySpawn point, and both enemies start there.
            GameObject go = Obj(name, h.Root.transform, new Vector3(4, 0, 4.5f));
            go.SetActive(false);
            var body = Add<CapsuleCollider>(go);
            body.center = new Vector3(0, 0.9f, 0);
            body.height = 1.8f;
            body.radius = 0.4f;
            // A second collider on the same object. It is a trigger sphere of radius 8 around the
            // body's centre, handed to the state machine as its sensor, and it takes no part in
            // collisions.
            var sensor = Add<SphereCollider>(go);
            sensor.isTrigger = true;
            sensor.center = body.center;
            sensor.radius = 8f;
            Audio(go);
            Add<NavMeshAgent>(go).speed = speed;
            Animated(go, "Speed:Float", "Seeking:Int", "Feeding:Bool", "Attack:Int", "Crawling:Bool", "Hit:Trigger", "HitType:Int",
                "Lower Body Damage:Int", "Upper Body Damage:Int", "Reanimate From Back:Trigger", "Reanimate From Front:Trigger",
                "State:Int", "Taunt:Int", "Dead:Bool");
            Transform hips = Obj("Hips", go.transform).transform;
            // Boxes stacked from the floor up, each centre ± half height: lower body 0.1 to 0.9,
            // upper body 0.9 to 1.5, head 1.5 to 1.82.
            foreach (var (part, y, height) in new[] { ("Lower Body", 0.5f, 0.8f), ("Upper Body", 1.2f, 0.6f), ("Head", 1.66f, 0.32f) })
            {
                GameObject bone = Box(part, hips, new Vector3(0, y, 0), new Vector3(0.9f, height, 0.9f));
                bone.tag = part;
                bone.layer = LayerMask.NameToLayer("AI Body Part");
                // Kinematic, so physics neither drops nor pushes the boxes. They move only with
                // the hips.
                Add<Rigidbody>(bone).isKinematic = true;
            }
            // The eyes at 1.7 sit inside the head box.
            Add<HDK_AIZombieStateMachine>(go, "m_Sensor", sensor, "m_Eyes", Obj("Eyes", go.transform, new Vector3(0, 1.7f, 0)).transform, "_rootBone", hips);
            Add<AIState_Taunt>(go);
            Add<HDK_AIZombieState_Pursuit>(go);
            Add<HDK_AIZombieState_Attack>(go);
            Add<HDK_AIZombieState_TargetLost>(go);
            // name + "Death" gives ZombieDeath or ButcherDeath, one clip each.
            return Add<Enemy>(go, "m_LookAt", Obj("LookAt", go.transform, new Vector3(0, 1.6f, 0)).transform, "m_DeathSounds", Sounds(name + "Death", 1));
        }

        /// <summary>The movement joystick walks the player; the look control turns the body and pitches the camera holder.</summary>
        static void HouseInput(HouseParts h)
        {
            GameObject go = Obj("InputController", h.Root.transform);
            // In the gamepad build every axis name gets the Gamepad suffix
            // (HorizontalMovementGamepad) and reads its Unity axis. In the touch build no axis has
            // a Unity axis.
            string pad = Gamepad ? "Gamepad" : "";
            Func<string, string, Transform, ETCAxis> axis = (name, unityAxis, target) =>
                new ETCAxis { name = name + pad, unityAxis = Gamepad ? unityAxis : null, directTransform = target };
            var movement = Add<ETCJoystick>(Obj("MovementJoystick", go.transform));
            movement.axisX = axis("HorizontalMovement", "Horizontal", h.Player.transform);
            movement.axisY = axis("VerticalMovement", "Vertical", h.Player.transform);
            // Only the vertical movement axis gets gravity.
            movement.axisY.gravity = 9.81f;
            var look = Add<ETCJoystick>(Obj("LookJoystick", go.transform));
            look.isMovement = false;
            // Horizontal look turns the whole player. Vertical look turns only the camera holder,
            // so pitching never tilts the body.
            look.axisX = axis("HorizontalLook", "LookX", h.Player.transform);
            look.axisY = axis("VerticalLook", "LookY", h.CameraHolder);
            // The assistant type is non-public, so it is found by name. If it is renamed,
            // GetNestedType gives null and CreateInstance throws.
            Type assistant = typeof(InputController).GetNestedType("GamepadAssistant", BindingFlags.NonPublic);
            Add<InputController>(go, "m_Type", Gamepad ? EControllerType.Gamepad : EControllerType.Touchpad, "m_MovementControl", movement,
                "m_LookControl", look, "m_GamepadAssistant", Set(Activator.CreateInstance(assistant), "HorizontalLook", true, "VerticalLook", true));
        }

        static void HouseDirector(HouseParts h)
        {
            GameObject go = Obj("GameplayDirector", h.Root.transform);
            h.Director = Add<GameplayDirector>(go, "m_InitialDifficulty", EDifficulty.Normal, "m_GameMode", EGameMode.Normal);
            Add<SpawnManager>(Obj("SpawnManager", go.transform), "m_Player", h.Player, "m_EnemyZombie", h.Zombie, "m_EnemyButcher", h.Butcher);
            GameObject audio = Obj("AudioManager", go.transform);
            var sources = new List<object>();
            // Each source is passed as the pair "m_" + name, source. Only Music gets a clip, 120
            // long, and a true third argument.
            foreach (string name in new[] { "Noises", "Heart", "Weapons", "InteractiveObjects", "Music", "Scary", "Breath", "Cracks" })
                sources.AddRange(new object[] { "m_" + name, Audio(Obj(name, audio.transform), name == "Music" ? Clip("HouseMusic", 120f) : null, name == "Music") });
            Add<AudioManager>(audio, sources.ToArray());
            Add<TrapsManager>(Obj("TrapsManager", go.transform), "m_Prefabs", new[] { TrapPrefab() });
            Add<ScaryObjectManager>(Obj("ScaryObjectManager", go.transform), "m_ScanInterval", new FloatRange(5f, 10f));
            Add<EffectManager>(Obj("EffectManager", go.transform));
            Add<TutorialManager>(Obj("TutorialManager", go.transform));
        }

        static Trap TrapPrefab()
        {
            return Engine.Prefab(() =>
            {
                GameObject trap = Obj("Trap");
                var trigger = Add<BoxCollider>(trap);
                trigger.isTrigger = true;
                trigger.size = new Vector3(0.6f, 0.2f, 0.6f);
                Audio(trap);
                Animated(trap, "activate:Bool");
                Add<Trap>(trap, "m_Sounds", new Trap.Sounds { Spawned = Clip("TrapSet"), Triggered = Clip("TrapSnap"), Despawned = Clip("TrapOpen") });
                return trap;
            }).GetComponent<Trap>();
        }

        /// <summary>Rooms under the director (items spawn into them), floors tagged by ground type, walls, furniture and spawn points.</summary>
        static void HouseLevel(HouseParts h)
        {
            GameObject house = Obj("House", h.Director);
            foreach (string name in new[] { "Hall", "LivingRoom", "Kitchen" })
                h.Rooms[name] = Obj(name, house.transform).transform;
            Transform hall = h.Rooms["Hall"], living = h.Rooms["LivingRoom"], kitchen = h.Rooms["Kitchen"];
            // Four 6 × 6 floor quadrants, each 0.1 thick with its top at y 0. The hall is z −6 to
            // 0, wood west of x 0 and tiles east. The living room and kitchen are z 0 to 6. The
            // tags are the footstep ground types.
            Box("FloorWest", hall, new Vector3(-3, -0.05f, -3), new Vector3(6, 0.1f, 6)).tag = "Wood";
            Box("FloorEast", hall, new Vector3(3, -0.05f, -3), new Vector3(6, 0.1f, 6)).tag = "Tiles";
            Box("Floor", living, new Vector3(-3, -0.05f, 3), new Vector3(6, 0.1f, 6)).tag = "Wood";
            Box("Floor", kitchen, new Vector3(3, -0.05f, 3), new Vector3(6, 0.1f, 6)).tag = "Tiles";
            // Walls are groups of four: x0, z0, x1, z1. The length must stay a multiple of four.
            // The outer square is at ±6. The wall at z 0 leaves doorways at x −1.6 to −0.4 and 0.4
            // to 1.6, and the wall at x 0 leaves a gap at z 4.4 to 5.6.
            float[] walls = { -6, -6, 6, -6, -6, 6, 6, 6, -6, -6, -6, 6, 6, -6, 6, 6, -6, 0, -1.6f, 0, -0.4f, 0, 0.4f, 0, 1.6f, 0, 6, 0, 0, 0, 0, 4.4f, 0, 5.6f, 0, 6 };
            for (int i = 0; i < walls.Length; i += 4)
            {
                float x0 = walls[i], z0 = walls[i + 1], x1 = walls[i + 2], z1 = walls[i + 3];
                // Centred on the segment midpoint at y 1.5, so it spans y 0 to 3, and 0.2 thick.
                // For example, (−6, −6)–(6, −6) becomes a 12.2 × 3 × 0.2 box at (0, 1.5, −6).
                Box("Wall", house.transform, new Vector3(x0 + x1, 3, z0 + z1) / 2, new Vector3(x1 - x0 + 0.2f, 3, z1 - z0 + 0.2f));
            }
            Box("Stairs", hall, new Vector3(-3, 1.05f, -1), new Vector3(2, 0.1f, 2));
            Box("Table", hall, new Vector3(3, 1.05f, -1), new Vector3(2, 0.1f, 2));
            // The first player spawn matches the player's start position.
            Point<PlayerSpawnPoint>("PlayerSpawn", hall, -3, 0.9f, -5, 0);
            Point<PlayerSpawnPoint>("PlayerSpawn", hall, 3, 0.9f, -5, 0);
            // Yaw 180 faces −z, toward the hall. Yaw 270 faces −x, toward the gap in the x 0 wall
            // beside that point.
            Point<EnemySpawnPoint>("EnemySpawn", living, -4, 0, 4.5f, 180);
            Point<EnemySpawnPoint>("EnemySpawn", kitchen, 4, 0, 4.5f, 180);
            Point<EnemySpawnPoint>("EnemySpawn", kitchen, 1, 0, 5, 270);
        }

        /// <summary>Items taken with the spawn system go to an item spawn point: the key to a point reserved for it.</summary>
        static void HouseItems(HouseParts h)
        {
            // The two key spots, by the east and west walls, accept only the item id key.
            foreach (var (room, x, z) in new[] { ("Kitchen", 5.5f, 1f), ("LivingRoom", -5.5f, 1f) })
                Set(Point<ItemSpawnPoint>("KeySpot", h.Rooms[room], x, 0.1f, z, 0), "m_AllowedItems", new[] { "key" });
            foreach (var (room, x, z) in new[] { ("Hall", 0f, -3f), ("Kitchen", 1f, 1f), ("LivingRoom", -1f, 5f) })
                Point<ItemSpawnPoint>("ItemSpot", h.Rooms[room], x, 0.1f, z, 0);
            // Each tuple holds the name, item id, whether it goes through the spawn system, the
            // room and the position. The vase alone is not handed to the spawn system.
            foreach (var (name, id, spawned, room, x, z) in new[] { ("Key", "key", true, "Hall", -1f, -5.5f), ("Hammer", "hammer", true, "Hall", 0f, -5.5f),
                ("Teddy", "teddy", true, "Hall", 1f, -5.5f), ("Vase", "vase", false, "LivingRoom", -5.5f, 5.5f) })
            {
                // At y 0.1 with a 0.2 collider, each item's bottom rests on the floor top at y 0.
                GameObject item = Obj(name, h.Rooms[room], new Vector3(x, 0.1f, z));
                item.layer = LayerMask.NameToLayer("Interact");
                Add<BoxCollider>(item).size = Vector3.one * 0.2f;
                Add<Rigidbody>(item);
                Add<CollectableInteractiveObject>(item, "m_ItemID", id, "m_UseSpawnSystem", spawned);
            }
        }

        /// <summary>The HUD's nine controls under InGameScreen, and the round's views.</summary>
        static void HouseFrontend(HouseParts h)
        {
            GameObject go = Obj("Frontend", h.Root.transform);
            Audio(go);
            h.Frontend = Add<Frontend>(go);
            h.Screen = Add<InGameScreen>(Obj("InGameScreen", go.transform)).gameObject;
            // Nine controls: crosshair, crouch, pause, hide, interaction, drop, attack, trap
            // escape and message. The crosshair and message have neither button nor gamepad hint.
            Hud<HUDCrosshairControl>(h, null, false, "ImageBasic", "ImageInteraction");
            Hud<HUDCrouchControl>(h, "ButtonCrouch", true, "ImageCrouch", "ImageStand");
            Hud<HUDPauseControl>(h, "ButtonPause", true);
            Hud<HUDHideControl>(h, "ButtonHide", true, "ImageHide", "ImageUnhide");
            GameObject interaction = Hud<HUDInteractionControl>(h, "ButtonUse", true, "ImageUse", "ImagePlace");
            // Both texts start hidden.
            Text("TextHint", interaction.transform).gameObject.SetActive(false);
            Text("TextItemName", interaction.transform).gameObject.SetActive(false);
            Hud<HUDDropControl>(h, "ButtonDrop", true);
            Hud<HUDAttackControl>(h, "ButtonAttack", true);
            Hud<HUDTrapEscapeControl>(h, null, true, "Progress");
            Text("TextMessage", Hud<HUDMessageControl>(h, null, false).transform);

            var respawn = Add<RespawnView>(Obj("RespawnView", go.transform));
            // The background fades from transparent black to opaque black.
            Set(respawn, "m_Background", Add<Image>(Obj("Background", respawn)), "m_FromColor", new Color(0, 0, 0, 0), "m_ToColor", Color.black);
            Text("TextRespawn", respawn);
            Text("TextGameFailed", Add<GameFailedView>(Obj("GameFailedView", go.transform)), "You did not get out");
            Text("TextGameFinished", Add<GameFinishedView>(Obj("GameFinishedView", go.transform)), "You got out");
            var tutorial = Add<TutorialView>(Obj("TutorialView", go.transform));
            Add<CanvasGroup>(tutorial.gameObject);
            Text("TextDescription", tutorial);
            Add<RectTransform>(Add<Image>(Obj("ImageButton", tutorial)).gameObject);
            // This runs after all views exist, so every view starts inactive.
            foreach (View view in go.GetComponentsInChildren<View>())
                view.gameObject.SetActive(false);
        }

        /// <summary>A HUD control: its button (if any) with the named images (else the images on the control), and a gamepad hint.</summary>
        static GameObject Hud<T>(HouseParts h, string button, bool hint, params string[] images) where T : Component
        {
            GameObject go = Obj(typeof(T).Name, h.Screen.transform);
            // Without a button, the images go on the control object itself.
            Component owner = button == null ? (Component)go.transform : Button(button, go.transform);
            foreach (string image in images)
                Add<Image>(Obj(image, owner));
            if (hint)
            {
                GameObject hintObject = Obj("Hint", go.transform);
                Add<Image>(Obj("HintIcon", hintObject.transform));
                Text("HintText", hintObject.transform);
                Add<HUDHintControl>(hintObject);
            }
            // The control is added last, after its button, images and hint, so they already exist
            // when its Awake runs.
            Add<T>(go);
            return go;
        }

        static GameObject Box(string name, Component parent, Vector3 center, Vector3 size)
        {
            GameObject go = Obj(name, parent, center);
            Add<BoxCollider>(go).size = size;
            return go;
        }

        static T Point<T>(string name, Component room, float x, float y, float z, float yaw) where T : SpawnPoint
        {
            GameObject go = Obj(name, room, new Vector3(x, y, z));
            go.transform.rotation = Quaternion.Euler(0, yaw, 0);
            return Add<T>(go);
        }

        /// <summary>An Animator with its controller's parameters, each given as "Name:Type".</summary>
        static Animator Animated(GameObject go, params string[] parameters)
        {
            var animator = Add<Animator>(go);
            // Each entry must be Name:Type with one colon, and the type must name an
            // AnimatorControllerParameterType member such as Bool or Trigger. Otherwise Split
            // gives too few parts or Enum.Parse throws.
            foreach (string p in parameters)
                animator.AddParameter(p.Split(':')[0], Enum.Parse<AnimatorControllerParameterType>(p.Split(':')[1]));
            return animator;
        }

        static SoundData Sounds(string name, int count)
        {
            var clips = new AudioClip[count];
            for (int i = 0; i < count; i++)
                clips[i] = Clip(count == 1 ? name : name + (i + 1), 0.4f);
            return new SoundData { Clips = clips };
        }
    }
}
