// The House's hiding place (README, "Hiding place"): a wardrobe in the hall with its trigger area,
// the camera holder the view moves into, a sound scare that starts when the player hides, and the
// waypoints the enemy searches.
using Game;
using Game.Gameplay;
using Game.Gameplay.AI;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
    public static partial class Scenes
    {
        static partial void HouseHiding(HouseParts h)
        {
            Transform go = Obj("Wardrobe", h.Rooms["Hall"], new Vector3(-5, 0, -5)).transform;
            var area = Add<BoxCollider>(go.gameObject);
            area.isTrigger = true;
            area.center = new Vector3(0, 1, 0);
            area.size = new Vector3(1, 2, 1);
            Box("WardrobeBody", go, new Vector3(-0.7f, 1, 0), new Vector3(0.4f, 2, 0.9f));
            Transform holder = Obj("WardrobeCameraHolder", go, new Vector3(-0.7f, 1.6f, 0)).transform;
            holder.localRotation = Quaternion.Euler(10, 90, 0);
            GameObject scare = Obj("WardrobeScare", go, new Vector3(-0.7f, 1, 0));
            Audio(scare);
            var sounds = new SoundScaryObject.SoundData { Primary = Clip("Knock", 2), Secondary = Clip("Whisper", 1), MixAt = 0.5f };
            var scary = Add<SoundScaryObject>(scare, "m_SoundData", new[] { sounds }, "m_ReuseTime", new FloatRange(30, 60), "m_ActivationSound", Clip("DoorCreak"),
                "m_Activations", new IntRange(), "m_Range", new FloatRange(), "m_EnemyCondition", new ScaryObject.EnemyCondition(),
                "m_Breathing", new ScaryObject.PlayerBreathing(), "m_CameraShake", new ScaryObject.PlayerCameraShake());
            foreach (float z in new[] { -0.5f, 0.5f })
                Add<AIWaypoint>(Obj("WardrobeWaypoint", go, new Vector3(1.5f, 0, z)));
            Add<HidingPlace>(go.gameObject, "m_CameraHolder", holder, "m_ScaryObject", scary);
        }
    }
}
