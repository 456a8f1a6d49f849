using System;
using System.Collections.Generic;

namespace MagicCubeCommon
{
    /// <summary>
    /// A pool of items drawn at random, each draw taking the item out of the pool.
    /// </summary>
    public class ShuffleQueue<T>
    {
        private static readonly Random s_random = new Random();

        private List<T> _items = new List<T>();

        public void Add(T item, int count)
        {
            for (int i = 0; i < count; ++i)
            {
                _items.Add(item);
            }
        }

        public T GetNext()
        {
            int index = s_random.Next(_items.Count);
            var item = _items[index];
            _items.RemoveAt(index);
            return item;
        }
    }
}
