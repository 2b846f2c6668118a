/*
 * Two bloom blend modes, Screen and Add; Screen is zero.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum BloomScreenBlendMode
	{
		Screen,
		Add
	}
}
