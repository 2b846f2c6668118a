// The host's builder of the Sandbox scene.
using ch.sycoforge.Decal;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        static void Sandbox()
        {
            GameObject floor = Obj("Floor", null, new Vector3(0, -0.5f, 0));
            floor.tag = "Ground";
            // 40 × 40 and 1 thick at y −0.5, so its top is at y 0.
            Add<BoxCollider>(floor).size = new Vector3(40, 1, 40);

            GameObject platform = Obj("Platform", null, new Vector3(3, 0.15f, 0));
            // Spans y 0.05 to 0.25, just above the floor. With gravity off, it keeps drifting
            // along +x at 1 per second.
            Add<BoxCollider>(platform).size = new Vector3(2, 0.2f, 2);
            var body = Add<Rigidbody>(platform);
            body.useGravity = false;
            body.velocity = new Vector3(1, 0, 0);

            GameObject capsule = Obj("Capsule");
            capsule.layer = 9;
            capsule.tag = "Player";
            Add<CharacterController>(capsule).center = Vector3.up;
            var motor = Add<CharacterMotor>(capsule);
            Add<FPSInputController>(capsule);
            // The jump component is handed the motor added just above.
            Add<CharacterMotorJump>(capsule, "motor", motor);

            Add<FPSCamera>(Add<Camera>(Obj("FlyCamera", null, new Vector3(0, 2, -5))).gameObject);
            Add<HDK_ExamineRotation>(Obj("Examine"), "target", Obj("Relic", null, new Vector3(-3, 1, 5)).transform, "speedx", 5f, "speedy", 5f);

            GameObject detective = Obj("AudioDetective");
            Add<AudioDetective>(detective);
            foreach (string clip in new[] { "Radio", "Clock" })
                Audio(Obj(clip, detective.transform), Clip(clip + "Hum", 10f), true).Play();

            GameObject map = Obj("StartScreen", null, new Vector3(0, 1, 8));
            Add<BoxCollider>(map);
            Add<BFX_MapButton>(map);

            GameObject splats = Obj("Splats", null, new Vector3(8, 0, 8));
            Add<SubventDemo>(splats, "Decalsystem", Add<DecalSystem>(Obj("SplatDecals")));
            for (int i = 0; i < 2; i++)
                Obj("Splat" + i, splats.transform, new Vector3(i, 0.01f, 0)).transform.localScale = Vector3.one * (0.5f + i);

            GameObject vacuum = Obj("VacuumCleaner", null, new Vector3(-8, 1, -8));
            Add<VacuumCleaner>(vacuum, "system", Add<DecalSystem>(Obj("FloorDecals")));
            for (int i = 0; i < 2; i++)
                Obj("Nozzle" + i, vacuum.transform, new Vector3(i, 0, 0));
        }
    }
}
