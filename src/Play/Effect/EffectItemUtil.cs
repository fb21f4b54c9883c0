/*
 * Shows a pooled effect for a fixed time. Both overloads take an item from EffectItem.Create and
 * place it either at a world pose or at a parent's local origin. They then schedule
 * EffectItem.Release through CoroutineManager. The returned item is valid only until that timeout
 * fires; after that, the pool may hand it out again.
 */
using System;
using Common.Manager;
using UnityEngine;

namespace Play.Effect
{
    /// <summary>
    /// 显示特效，到时自动回收
    /// </summary>
    public class EffectItemUtil
    {
        /// <summary>
        /// 在指定位置显示特效，time秒后回收并回调
        /// </summary>
        public static EffectItem ShowEffect(string path, Vector3 position, Quaternion rotation, float time, Action onCompleted = null)
        {
            EffectItem item = EffectItem.Create(path);
            item.ResTransform.position = position;
            item.ResTransform.rotation = rotation;
            ReleaseLater(item, time, onCompleted);
            return item;
        }

        /// <summary>
        /// 在父节点上显示特效，time秒后回收
        /// </summary>
        public static EffectItem ShowEffect(string path, Transform parent, float time)
        {
            EffectItem item = EffectItem.Create(path);
            item.ResTransform.SetParent(parent, false);
            item.ResTransform.localPosition = Vector3.zero;
            item.ResTransform.localRotation = Quaternion.identity;
            ReleaseLater(item, time, null);
            return item;
        }

        private static void ReleaseLater(EffectItem item, float time, Action onCompleted)
        {
            // The timeout id is discarded, so the release cannot be cancelled. onCompleted runs
            // after Release, even when a destroyed item was skipped.
            CoroutineManager.Instance.SetTimeOut(time, () =>
            {
                EffectItem.Release(item);
                if (onCompleted != null)
                    onCompleted();
            });
        }
    }
}
