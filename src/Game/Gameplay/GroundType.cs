using System;

namespace Game.Gameplay
{
    /// <summary>
    /// A kind of floor, matched by name against the tag of the collider walked on: its footstep
    /// sounds, and the cracking sounds that may attract the enemy (none when null).
    /// </summary>
    [Serializable]
    public class GroundType
    {
        public string name;
        public SoundData footstepsounds;
        public SoundData crackingSound;
    }
}
