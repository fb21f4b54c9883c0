/*
 * Pools instantiated effect prefabs by resource path. Create reuses a released item for that path
 * and reactivates it, or loads and instantiates the prefab. Release detaches the item from its
 * parent, hides it and stores it, unless its object has already been destroyed. EffectItemCreator
 * supplies these create, reactivate and deactivate steps to the shared static Pool.
 */
using Common.Pool;
using UnityEngine;

namespace Play.Effect
{
    /// <summary>
    /// 特效，按资源路径缓存复用
    /// </summary>
    public class EffectItem
    {
        private static Pool<string, EffectItem> POOL = new Pool<string, EffectItem>(new EffectItemCreator());

        public EffectItem(string path)
        {
            Path = path;
            // Each new item loads from a Resources folder; if the path names no GameObject, Load
            // returns null and Instantiate throws.
            ResGameObject = Object.Instantiate(Resources.Load<GameObject>(path));
            ResTransform = ResGameObject.transform;
        }

        /// <summary>
        /// 资源路径
        /// </summary>
        public string Path { get; private set; }

        public GameObject ResGameObject { get; private set; }

        public Transform ResTransform { get; private set; }

        #region 创建、回收
        /// <summary>
        /// 创建特效（优先从缓存中取）
        /// </summary>
        public static EffectItem Create(string path)
        {
            return POOL.Create(path);
        }

        /// <summary>
        /// 回收特效；已随父节点销毁的特效不再缓存
        /// </summary>
        public static void Release(EffectItem item)
        {
            // Unity's overloaded == reports a destroyed object as null, for example when a parent
            // carrying the effect was destroyed first; such items are dropped.
            if (item.ResGameObject == null)
                return;
            POOL.Release(item.Path, item);
        }
        #endregion
    }

    public class EffectItemCreator : PoolItemCreator<string, EffectItem>
    {
        public override EffectItem Create(string key)
        {
            return new EffectItem(key);
        }

        public override void Retain(string key, EffectItem value)
        {
            value.ResGameObject.SetActive(true);
        }

        public override void Release(string key, EffectItem value)
        {
            // Detached with worldPositionStays false, so destroying the former parent later cannot
            // destroy the pooled object.
            value.ResTransform.SetParent(null, false);
            value.ResGameObject.SetActive(false);
        }
    }
}
