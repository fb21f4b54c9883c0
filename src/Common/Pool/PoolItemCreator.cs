namespace Common.Pool
{
    /// <summary>
    /// 对象池的对象创建者
    /// </summary>
    public abstract class PoolItemCreator<K, V>
    {
        /// <summary>
        /// 创建新对象
        /// </summary>
        public abstract V Create(K key);

        /// <summary>
        /// 从池中取出重用时
        /// </summary>
        public virtual void Retain(K key, V value)
        {
        }

        /// <summary>
        /// 放回池中时
        /// </summary>
        public virtual void Release(K key, V value)
        {
        }

        /// <summary>
        /// 从池中清除时
        /// </summary>
        public virtual void Clean(K key, V value)
        {
        }
    }
}
