/*
 * Two tweak levels for an effect's settings, Basic and Complex.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum TweakMode34
	{
		Basic,
		Complex
	}
}
