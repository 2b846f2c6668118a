using System;

using Game.Attributes;

namespace Game.Settings
{
    /// <summary>
    /// One entry per difficulty, found by Type in GameSettings.
    /// </summary>
    [Serializable]
    public class DificultySettings
    {
        public EDifficulty Type;

        [LocalizeID]
        public int LabelID;
        [LocalizeID]
        public int DescriptionID;

        public float AISpeedBonus;

        /// <summary>
        /// Seconds the enemy stays knocked down before it is reanimated.
        /// </summary>
        public int   EnemyRespawnTime = 60;
        public float CrackingFloorChance;
    }
}
