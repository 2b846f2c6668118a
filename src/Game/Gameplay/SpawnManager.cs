/*
 * Owns the level's actors and spawn points. Initialize sorts the given spawn points into player,
 * enemy, reserved-item and common-item lists. It picks the enemy by game mode, initializes both
 * actors and pre-creates NPCs. It must run before any Spawn call. Player and enemy spawns use a
 * random point of their kind. Items take a random free point, preferring points reserved for their
 * ID, and each point taken is moved to the used list. NPCs are pooled: despawned ones are
 * deactivated and kept for reuse by type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Gameplay
{
    public class SpawnManager : GameplayManager
    {
        [SerializeField]
        private Player m_Player;
        [SerializeField]
        private Enemy m_EnemyZombie;
        [SerializeField]
        private Enemy m_EnemyButcher;

        [Header("NPCs")]
        [SerializeField]
        private NPC[] m_NPCPrefabs;

        private List<PlayerSpawnPoint> m_PlayerSpawnPoints = new List<PlayerSpawnPoint>(2);
        private List<EnemySpawnPoint> m_EnemySpawnPoints = new List<EnemySpawnPoint>(8);

        /// <summary>
        /// Item points move from the reserved or common list into this list once an item occupies
        /// them, so SpawnItem does not pick them again.
        /// </summary>
        private List<ItemSpawnPoint> m_UsedItemSpawnPoints = new List<ItemSpawnPoint>(64);
        /// <summary>
        /// Scratch list, refilled on every SpawnItem call.
        /// </summary>
        private List<ItemSpawnPoint> m_AvailableItemSpawnPoints = new List<ItemSpawnPoint>(32);
        private List<ItemSpawnPoint> m_ReservedItemSpawnPoints = new List<ItemSpawnPoint>(32);
        /// <summary>
        /// Item points with no AllowedItems entries, open to any item that has no matching reserved
        /// point.
        /// </summary>
        private List<ItemSpawnPoint> m_CommonItemSpawnPoints = new List<ItemSpawnPoint>(32);
        
        private List<NPC> m_NPCCache = new List<NPC>(4);
        private List<NPC> m_SpawnedNPCs = new List<NPC>(4);

        public Player Player { get; private set; }

        public Enemy Enemy { get; private set; }

        public List<NPC> NPCs => m_SpawnedNPCs;

        public void Initialize(GameplayDirector director, SpawnPoint[] spawnPoints)
        {
            Initialize(director);

            // Prepare the spawn points
            LoadSpawnPoints(spawnPoints);

            Player = m_Player;
            // Dark mode uses the butcher and every other mode the zombie. Only the chosen one is
            // initialized and exposed as Enemy.
            Enemy = director.GameMode == EGameMode.Dark ? m_EnemyButcher : m_EnemyZombie;

            // Initialize actors
            Player.Initialize(GameplayDirector);
            Enemy.Initialize(GameplayDirector);

            InitializeNPCs();
        }

        public Player SpawnPlayer()
        {
            // Random spawn
            var spawn = m_PlayerSpawnPoints.GetRandomItem();

            // Unlike RespawnPlayer, a first spawn initializes the player again and sends Spawned
            // rather than Respawned.
            Player.Initialize(GameplayDirector);
            Player.Spawn(spawn);

            Messages.Send(MessageID.Player.Spawned, this, Player);

            return Player;
        }

        public void RespawnPlayer()
        {
            var spawn = m_PlayerSpawnPoints.GetRandomItem();

            Player.Spawn(spawn);
            Messages.Send(MessageID.Player.Respawned, this, Player);
        }

        public Enemy SpawnEnemy()
        {
            // Random spawn
            var spawn = m_EnemySpawnPoints.GetRandomItem();

            // The spawn point is drawn before this check, so the draw happens even when no enemy
            // exists.
            if (Enemy == null)
                return null;

            Enemy.Initialize(GameplayDirector);
            Enemy.Spawn(spawn);
            Messages.Send(MessageID.Enemy.Spawned, this, Enemy);

            return Enemy;
        }
        
        public NPC SpawnNPC(NPCSpawnPoint spawnPoint)
        {
            // Prefers a cached NPC of the point's type and otherwise instantiates one from the
            // matching prefab.
            var npc = GetNPCFromCache(spawnPoint.Type);
            npc.Initialize(GameplayDirector);
            npc.Spawn(spawnPoint);

            m_SpawnedNPCs.Add(npc);

            return npc;
        }

        public void DespawnNPC(NPC npc)
        {
            npc.Despawn();
            // Going back to the cache deactivates the NPC and removes it from NPCs, so SpawnNPC
            // can hand it out again.
            ReturnToCache(npc);
        }

        public void SpawnItem(IPlayerItem item)
        {
            if (!item.UseSpawnSystem) return;

            // Used for check if we want to remove from reserved or common
            bool useCommonSpawnpoint = false;

            m_AvailableItemSpawnPoints.Clear();

            // Check if the item has reserved spawnpoints
            if(!item.ItemID.IsNullOrEmpty())
            {
                // Only items with an ID can use reserved points. The found points land straight in
                // the scratch list.
                GetReservedItemSpawnPoints(item, m_AvailableItemSpawnPoints);
            }

            // Otherwise gather common spawnpoints
            if (m_AvailableItemSpawnPoints.Count == 0)
            {
                m_AvailableItemSpawnPoints.AddRange(m_CommonItemSpawnPoints);
                useCommonSpawnpoint = true;
            }

            if (m_AvailableItemSpawnPoints.Count == 0) return;
            
            // Pick random spawn point
            int index = Random.Range(0, m_AvailableItemSpawnPoints.Count);
            var itemSpawnPoint = m_AvailableItemSpawnPoints[index];

            // Remove from spawnpoint from the corresponding list
            if (useCommonSpawnpoint)
            {
                m_CommonItemSpawnPoints.Remove(itemSpawnPoint);
            }
            else
            {
                m_ReservedItemSpawnPoints.Remove(itemSpawnPoint);
            }
            m_UsedItemSpawnPoints.Add(itemSpawnPoint);

            // Add spawnpoint parents if any
            var itemParent = itemSpawnPoint.ParentOverride != null ? itemSpawnPoint.ParentOverride : itemSpawnPoint.transform.parent;
            if(itemParent != null)
            {
                item.Transform.SetParent(itemParent);
            }

            // Spawn the item
            item.Spawn(itemSpawnPoint);
        }

        public void TeleportEnemyToStartingPoint()
        {
            // The starting point is the first enemy point in the order LoadSpawnPoints found them.
            var spawnPoint = m_EnemySpawnPoints[0];
            Enemy.Respawn(spawnPoint);
        }

        public void TeleportEnemyToFarestSpawnpoint()
        {
            var spawnPoint = GetFarestSpawnPointFromPlayer();
            Enemy.Respawn(spawnPoint);
        }

        private void LoadSpawnPoints(SpawnPoint[] spawnPoints)
        {
            LoadItemSpawnPoints(spawnPoints);

            // Each non-item point is tried as an enemy point first. Only when that add reports
            // false is it tried as a player point.
            foreach (var spawnPoint in spawnPoints)
            {
                if (spawnPoint is ItemSpawnPoint) continue;
                if (m_EnemySpawnPoints.AddNotNull(spawnPoint as EnemySpawnPoint)) continue;
                m_PlayerSpawnPoints.AddNotNull(spawnPoint as PlayerSpawnPoint);
            }
        }

        private void LoadItemSpawnPoints(SpawnPoint[] spawnPoints)
        {
            int i = spawnPoints.SafeLength();
            // Walks the array backwards, so both item lists hold the points in reverse of the
            // array order.
            while (i-- > 0)
            {
                var item = spawnPoints[i] as ItemSpawnPoint;
                if (item == null) continue;

                if (item.AllowedItems.SafeLength() > 0)
                {
                    m_ReservedItemSpawnPoints.Add(item);
                }
                else
                {
                    m_CommonItemSpawnPoints.Add(item);
                }
            }
        }

        private bool GetReservedItemSpawnPoints(IPlayerItem item, List<ItemSpawnPoint> spawnpoints)
        {
            for (int i = 0; i < m_ReservedItemSpawnPoints.SafeCount(); i++)
            {
                var spawnpoint = m_ReservedItemSpawnPoints[i];
                var allowedItems = spawnpoint.AllowedItems;

                if (allowedItems.SafeLength() == 0) continue;
                for (int k=0; k < allowedItems.Length; k++)
                {
                    // Is the item allowed on the spawnpoint ?
                    if (allowedItems[k] == item.ItemID)
                    {
                        spawnpoints.Add(spawnpoint);
                        // Break after the first match, so a point that lists the ID twice is still
                        // added once.
                        break;
                    }
                }
            }

            return spawnpoints.Count > 0;
        }

        private EnemySpawnPoint GetFarestSpawnPointFromPlayer()
        {
            // float.MinValue guarantees the first point is taken. With no enemy points the result
            // stays null.
            float max = float.MinValue;
            EnemySpawnPoint ret = null;

            foreach(var point in m_EnemySpawnPoints)
            {
                float distance = Vector3.Distance(point.Position, Player.Position);
                // With >=, a tie goes to the later point in the list.
                if(distance >= max)
                {
                    max = distance;
                    ret = point;
                }
            }

            return ret;
        }
        
        private void InitializeNPCs()
        {
            for (int i = 0; i < m_NPCPrefabs.SafeLength(); i++)
            {
                var prefab = m_NPCPrefabs[i];

                // Each prefab gets PreCacheAmount instances up front, all initialized and parked
                // inactive in the cache.
                for (int k = 0; k < prefab.PreCacheAmount; k++)
                {
                    var npc = Instantiate(prefab, transform);
                    // Numbered names, such as "Name 0" and "Name 1", tell the pre-cached copies
                    // apart. NPCs made later on demand keep the plain instantiated name.
                    npc.name = "{0} {1}".FormatWith(npc.name, k);
                    npc.Initialize(GameplayDirector);

                    ReturnToCache(npc);
                }
            }
        }

        private void ReturnToCache(NPC npc)
        {
            npc.SetActive(false);
            m_SpawnedNPCs.Remove(npc);
            m_NPCCache.Add(npc);
        }

        private NPC GetNPCFromCache(ENPCType npcType)
        {
            // Check if we have a free npc in cache
            for (int i = m_NPCCache.Count; i-- > 0;)
            {
                var npc = m_NPCCache[i];
                if (npc.Type != npcType) continue;

                m_NPCCache.RemoveAt(i);
                return npc;
            }

            // Otherwise create a new one
            var prefab = System.Array.Find(m_NPCPrefabs, obj => obj.Type == npcType);
            // No prefab has this type, so null is returned and nothing is created.
            if (prefab == null) return null;

            var newNpc = Instantiate(prefab, transform);
            newNpc.Initialize(GameplayDirector);

            return newNpc;
        }
    }
}
