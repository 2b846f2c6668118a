/*
 * A spawn point that exposes inspector-set item names, an optional parent transform and a shine
 * flag as read-only properties, and draws itself as a small half-transparent white gizmo.
 */
using UnityEngine;

namespace Game.Gameplay
{
	public class ItemSpawnPoint : SpawnPoint
	{
		public Transform ParentOverride { get { return m_ParentOverride; } }
		public string[] AllowedItems { get { return m_AllowedItems; } }
		public bool IsShiningAfterSpawn { get { return m_IsShiningAfterSpawn; } }
		
		protected override float GizmoRadius { get { return 0.1f; } }

		protected override Color GetGizmoColor()
		{
			return new Color( 1f, 1f, 1f, 0.5f );
		}

		[SerializeField] private string[] m_AllowedItems;
		[SerializeField] private Transform m_ParentOverride;
		[SerializeField] private bool m_IsShiningAfterSpawn;
	}
}
