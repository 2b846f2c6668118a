/*
 * One tutorial entry, found by Type through GameSettings.GetTutorialData, with its icon, localised
 * description and display limits.
 */
using System;

using Game.Attributes;

using UnityEngine;

namespace Game.Settings
{
    [Serializable]
    public class TutorialData
    {
        public ETutorialType Type;
        
        public Sprite IconButton;
        [LocalizeID] public int DescriptionID;

        public bool IsOnDemand;
        public float DisplayDuration;
        public int MaxDisplayCount;
    }
}
