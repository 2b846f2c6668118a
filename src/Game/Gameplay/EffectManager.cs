/*
 * Pools effect instances, one pool per prefab. Initialize builds a pool for each serialized prefab
 * and pre-instantiates PreCacheAmount inactive copies under this transform. GetEffect hands out a
 * pooled instance for a given prefab. On every OnUpdate, each pool moves instances whose
 * IsFinished is set back into its cache.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Assertions;

namespace Game.Gameplay
{
    public class EffectManager : GameplayManager
    {
        /// <summary>
        /// One pool: Cache holds idle inactive instances, and Used holds those handed out.
        /// </summary>
        private class EffectData
        {
            public GameplayEffect Prefab;
            private Transform Parent;
            private List<GameplayEffect> Cache = new List<GameplayEffect>(16);
            private List<GameplayEffect> Used = new List<GameplayEffect>(16);

            public EffectData(GameplayEffect prefab, Transform parent)
            {
                Prefab = prefab;
                Parent = parent;
                PreCacheItems();
            }

            public GameplayEffect GetCachedItem()
            {
                // An empty cache grows by another PreCacheAmount instances rather than failing, so
                // a pool only ever grows.
                if (Cache.Count == 0)
                {
                    PreCacheItems();
                }

                // Taking the last element avoids shifting the list.
                var index = Cache.GetLastItemIndex();
                var item = Cache[index];
                Used.Add(item);
                Cache.RemoveAt(index);

                // The instance comes back inactive and the caller must Activate it in the same
                // frame. A reused instance still has IsFinished set from its last run, so the next
                // Update would take it back.
                return item;
            }

            public bool Contains(GameplayEffect item)
            {
                return Used.Contains(item);
            }

            public void ReturnItem(GameplayEffect item)
            {
                item.SetActive(false);
                Used.Remove(item);
                Cache.Add(item);
            }

            public void Update()
            {
                var count = Used.Count;
                // Walks backwards because ReturnItem removes entries from Used during the loop.
                while (count-- > 0)
                {
                    var item = Used[count];
                    if (item.IsFinished)
                    {
                        ReturnItem(item);
                    }
                }
            }

            private void PreCacheItems()
            {
                for (int i = 0; i < Prefab.PreCacheAmount; i++)
                {
                    var item = Instantiate(Prefab, Parent);
                    item.SetActive(false);
                    Cache.Add(item);
                }
            }
        }

        [SerializeField] private GameplayEffect[] Prefabs;

        private List<EffectData> m_Effects = new List<EffectData>(8);

        protected override void OnInitialize(GameplayDirector director)
        {
            base.OnInitialize(director);

            for (int i = 0; i < Prefabs.SafeLength(); i++)
            {
                m_Effects.Add(new EffectData(Prefabs[i], transform));
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();

            for (int i = 0; i < m_Effects.Count; i++)
            {
                m_Effects[i].Update();
            }
        }

        public GameplayEffect GetEffect(GameplayEffect prefab)
        {
            for (int i = 0; i < m_Effects.Count; i++)
            {
                var item = m_Effects[i];
                // Matches by reference to the prefab asset; a prefab missing from Prefabs gets
                // null.
                if (item.Prefab == prefab)
                {
                    return item.GetCachedItem();
                }
            }

            return null;
        }
    }
}
