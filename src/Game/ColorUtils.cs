using UnityEngine;

namespace Game
{
    public static class ColorUtils
    {
        /// <summary>
        /// A colour from red, green and blue on the 0-255 scale and alpha on 0-1.
        /// </summary>
        public static Color GetColor(float r, float g, float b, float a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a);
        }
    }
}
