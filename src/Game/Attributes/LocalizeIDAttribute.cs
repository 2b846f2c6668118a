/*
 * An empty property attribute that works only as a marker on serialized fields.
 */
using UnityEngine;

namespace Game.Attributes
{
	public class LocalizeIDAttribute : PropertyAttribute
	{
	}
}
