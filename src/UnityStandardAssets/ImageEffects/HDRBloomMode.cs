/*
 * HDR bloom setting: Auto, On or Off, with Auto as zero.
 */
namespace UnityStandardAssets.ImageEffects
{
	public enum HDRBloomMode
	{
		Auto,
		On,
		Off
	}
}
