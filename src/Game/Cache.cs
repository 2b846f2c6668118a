using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Pools of cacheable objects by ID. Get hands out a pooled item and creates m_GrowAmount new
    /// ones when the pool is empty. Each item goes back through the ReturnToCache delegate it is
    /// given when created.
    /// </summary>
    public class Cache
    {
        private CreateItemDelegate m_CreateItem;
        private int m_GrowAmount;
        private Dictionary<string, List<ICacheableObject>> m_Items = new Dictionary<string, List<ICacheableObject>>();

        public Cache(CreateItemDelegate createItem, int growAmount)
        {
            m_CreateItem = createItem;
            m_GrowAmount = growAmount < 1 ? 1 : growAmount;
        }

        /// <summary>
        /// Adds amount new items to the pool of id; stops when the create delegate returns null.
        /// </summary>
        public void CreateItems(string id, int amount)
        {
            List<ICacheableObject> items = GetItems(id);
            for (int i = 0; i < amount; i++)
            {
                ICacheableObject item = m_CreateItem(id);
                if (item == null)
                {
                    return;
                }

                item.ReturnToCache = Return;
                items.Add(item);
            }
        }

        /// <summary>
        /// An item taken out of the pool of id, or null when none can be created.
        /// </summary>
        public ICacheableObject Get(string id)
        {
            List<ICacheableObject> items = GetItems(id);
            if (items.Count == 0)
            {
                CreateItems(id, m_GrowAmount);
            }

            int last = items.GetLastItemIndex();
            if (last < 0)
            {
                return null;
            }

            ICacheableObject item = items[last];
            items.RemoveAt(last);
            return item;
        }

        private void Return(ICacheableObject item)
        {
            List<ICacheableObject> items = GetItems(item.ID);
            if (!items.Contains(item))
            {
                items.Add(item);
            }
        }

        private List<ICacheableObject> GetItems(string id)
        {
            List<ICacheableObject> items;
            if (!m_Items.TryGetValue(id, out items))
            {
                items = new List<ICacheableObject>();
                m_Items.Add(id, items);
            }
            return items;
        }
    }
}
