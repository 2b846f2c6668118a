/*
 * Serializable record of one scripted AI command, filled in through the Inspector. Each command
 * type reads a subset of these fields: Destination and Speed for the force command, GameObject for
 * the activate and deactivate commands, and Duration for every command's countdown, where a
 * negative value turns timing off.
 */
using Game.Settings;
using UnityEngine;

namespace Game.Gameplay.AI
{
    [System.Serializable]
    public class AIScriptCommandData
    {
        public ECommandType Type;

        //Drag
        public DragPoint.EDragPoint DragPoint;

        //Move
        public Transform Destination;

        //Activate/Deactivate
        public GameObject GameObject;

        //General
        public float Duration;
        public int Attack;
        public float Speed;

        public bool UseRagdoll;
        public bool RemoveBodyparts;
        public bool IsSilent;
        public AudioClip Sound;
        public bool Is3DSound;

        public NPCSpawnPoint SpawnPoint;

        //Interact
        public InteractiveObject Interaction;

        //Open/Close
        public bool IsOpen;

        //Intruder
        public bool IsOutOfFOV;
        public float Distance;
    }
}
