/*
 * Contract for player items: identified by ItemID, taken or dropped by a Player, and spawnable at
 * a SpawnPoint.
 */
using UnityEngine;

namespace Game.Gameplay
{
	public interface IPlayerItem
	{
		#region Properties

		Transform Transform { get; }
		string ItemID { get; }
		bool UseSpawnSystem { get; }

		#endregion

		#region Methods

		void Take(Player player);
		void Drop(Player player);
		void Spawn(SpawnPoint spawnPoint);

		#endregion
	}
}
