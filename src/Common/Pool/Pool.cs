/*
 * Generic object pool keyed by K. Create pops a released value for the key and lets the creator
 * reactivate it through Retain, or asks the creator for a new value. Release lets the creator
 * deactivate the value and then pushes it onto that key's stack.
 */
using System.Collections.Generic;

namespace Common.Pool
{
    /// <summary>
    /// 对象池：按 key 存放释放的对象，创建时优先重用
    /// </summary>
    public class Pool<K, V>
    {
        private PoolItemCreator<K, V> mCreator;
        private Dictionary<K, Stack<V>> mItems = new Dictionary<K, Stack<V>>();

        public Pool(PoolItemCreator<K, V> creator)
        {
            mCreator = creator;
        }

        /// <summary>
        /// 取出一个对象：有释放的就重用，否则新建
        /// </summary>
        public V Create(K key)
        {
            Stack<V> items;
            // A Stack makes reuse last-in first-out, so the most recently released value for the
            // key comes back first.
            if (mItems.TryGetValue(key, out items) && items.Count > 0)
            {
                V value = items.Pop();
                mCreator.Retain(key, value);
                return value;
            }

            return mCreator.Create(key);
        }

        /// <summary>
        /// 放回池中
        /// </summary>
        public void Release(K key, V value)
        {
            Stack<V> items;
            if (!mItems.TryGetValue(key, out items))
            {
                items = new Stack<V>();
                mItems.Add(key, items);
            }

            // The creator's Release runs before the value is stored, so the value is already
            // deactivated by the time it is in the pool.
            mCreator.Release(key, value);
            items.Push(value);
        }
    }
}
