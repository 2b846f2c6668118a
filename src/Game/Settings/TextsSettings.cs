/*
 * Localisation IDs for three in-game texts, held in GameSettings.
 */
using System;

using Game.Attributes;

namespace Game.Settings
{
    [Serializable]
    public class TextsSettings
    {
        [LocalizeID] public int StartTextID;
        [LocalizeID] public int RespawnTextID;
        [LocalizeID] public int EnemyKnockedDownTextID;
    }
}
