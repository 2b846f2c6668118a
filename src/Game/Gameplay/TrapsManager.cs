/*
 * Pools and places traps. OnInitialize creates a cache with CreateItem as its factory and fills it
 * with m_PrecacheAmount inactive traps per prefab ID. SpawnTrap takes a trap of the first prefab's
 * ID, moves it, hooks OnDespawned and spawns it. It refuses a position within 0.25 of a trap
 * already in play. Spawned traps stay listed until their despawn coroutine calls back.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Gameplay
{
    public class TrapsManager : GameplayManager
    {
        /// <summary>
        /// Minimum spacing between spawned traps.
        /// </summary>
        private const float DISTANCE = 0.25f;

        [SerializeField]
        private Trap[] m_Prefabs;
        [SerializeField]
        private int m_PrecacheAmount = 6;

        private Cache m_Cache;
        private List<Trap> m_SpawnedTraps = new List<Trap>();

        protected override void OnInitialize(GameplayDirector director)
        {
            base.OnInitialize(director);

            m_Cache = new Cache(CreateItem, 1);
            PreCacheItems();
        }

        /// <summary>
        /// Get a new trap from cache or create a new one, move it to position and spawn it
        /// </summary>
        /// <param name="position">Spawn position</param>
        /// <returns>Returns the trap or null if position is not valid or prefabs are invalid</returns>
        public Trap SpawnTrap(Vector3 position)
        {
            if (!IsPositionValid(position)) return null;

            var trap = GetTrap();
            if (trap == null) return null;

            trap.Position = position;
            // The callback removes the trap from m_SpawnedTraps once its despawn finishes, and
            // then unhooks itself.
            trap.Despawned = OnDespawned;

            trap.Spawn();
            m_SpawnedTraps.Add(trap);

            return trap;
        }

        public void DespawnAll()
        {
            int i = m_SpawnedTraps.SafeCount();
            // Despawn only starts a coroutine, and OnDespawned removes list entries frames later,
            // so the list does not change during this loop.
            while (i-- > 0)
            {
                m_SpawnedTraps[i].Despawn();
            }
        }

        public bool IsPositionValid(Vector3 position)
        {
            for (int i = 0; i < m_SpawnedTraps.Count; i++)
            {
                // Example: with a trap at the origin, (0.2, 0, 0) is refused because 0.2 < 0.25,
                // while (0.3, 0, 0) is accepted.
                if(Vector3.Distance(position, m_SpawnedTraps[i].Position) < DISTANCE)
                {
                    return false;
                }
            }

            return true;
        }

        private void OnDespawned(Trap trap)
        {
            m_SpawnedTraps.Remove(trap);
            // Unhooking lets a cached trap be handed out again without calling into this manager
            // until SpawnTrap hooks it anew.
            trap.Despawned = null;
        }

        private ICacheableObject CreateItem(string itemID)
        {
            var prefab = GetPrefab(itemID);
            // An ID that no prefab has yields null, so the cache gets nothing to store.
            if (prefab == null) return null;

            var trap = Instantiate(prefab, transform);
            trap.Initialize(GameplayDirector);
            // New traps start inactive, and Trap.Spawn activates them when they are handed out.
            trap.SetActive(false);

            return trap;
        }

        private Trap GetPrefab(string id)
        {
            for (int i = 0; i < m_Prefabs.SafeLength(); i++)
            {
                var prefab = m_Prefabs[i];
                var cacheObj = (ICacheableObject)prefab;

                // Casting a null array entry gives null, so empty slots are skipped. The ID read
                // is the trap's m_TrapID.
                if (cacheObj != null && cacheObj.ID == id)
                    return prefab;
            }

            return null;
        }

        private void PreCacheItems()
        {
            // A zero or negative amount skips pre-caching, so the cache builds traps on demand.
            if (m_PrecacheAmount <= 0) return;

            for (int i = 0; i < m_Prefabs.SafeLength(); i++)
            {
                var cacheObj = (ICacheableObject)m_Prefabs[i];
                m_Cache.CreateItems(cacheObj.ID, m_PrecacheAmount);
            }
        }

        private Trap GetTrap()
        {
            if (m_Prefabs.SafeLength() == 0)
                return null;

            // Only the first prefab's ID is requested, so the other prefabs are pre-cached but
            // never spawned through SpawnTrap.
            var cacheObj = (ICacheableObject)m_Prefabs[0];
            return m_Cache.Get(cacheObj.ID) as Trap;
        }

        private Trap GetTrap(string trapID)
        {
            if (m_Prefabs.SafeLength() == 0)
                return null;

            return m_Cache.Get(trapID) as Trap;
        }
    }
}
