using UnityEngine;

namespace Game.Gameplay
{
	/// <summary>
	/// Provide access to world position.
	/// </summary>
	public interface IAttractivePoint
	{
		#region Properties

		/// <summary>
		/// Gets the object transformation.
		/// </summary>
		Transform Transform { get; }

		#endregion
	}
}
