/*
 * A list of tutorial entries plus timing and rotation thresholds. GameSettings keeps one set for
 * keyboard-mouse and one for the other modes.
 */
using System;

namespace Game.Settings
{
    [Serializable]
    public class TutorialSettings
    {
        public TutorialData[] Data;

        public float MinMovementTime = 2.0f;
        public float MinLookRotation = 360f;
        
        public float StartDelay = 2f;
    }
}
