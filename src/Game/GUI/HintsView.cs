/*
 * Empty View subclass that adds no members of its own.
 */
namespace Game.GUI
{
	using ch.sycoforge.Decal;
	using UnityEngine;
	using UnityEngine.UI;

	public class HintsView : View
	{
	}
}
