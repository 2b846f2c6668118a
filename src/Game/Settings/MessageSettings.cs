using System;

using Game.Attributes;

namespace Game.Settings
{
    /// <summary>
    /// TextID holds a localisation key. DisplayTime and Delay are seconds.
    /// </summary>
    [Serializable]
    public class MessageSettings
    {
        public string Text;
        [LocalizeID] public int TextID;

        public float DisplayTime;
        public float Delay;
    }
}
