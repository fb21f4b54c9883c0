/*
 * Part of the cleaner prop trigger that finds the world-space axis-aligned bounds of the cleaner
 * effect, using its BoxCollider; it needs mEffect set before it is called.
 */
using UnityEngine;

namespace Play.Scene.Impl.Battle
{
    public partial class PropTrigger_Cleaner
    {
        /// <summary>
        /// 清理特效在世界空间中的包围盒：
        /// 取特效上BoxCollider的本地盒子（center、size）的8个角，变换到世界空间后求最小、最大值
        /// </summary>
        private void GetEffectBound(out Vector3 min, out Vector3 max)
        {
            Transform transform = mEffect.ResTransform;
            BoxCollider box = mEffect.ResGameObject.GetComponent<BoxCollider>();
            Vector3 extents = box.size * 0.5f;

            for (int i = 0; i < TMP_VECTORS.Length; i++)
            {
                // Bits of i choose the sign on each axis; for example, i=5 (binary 101) gives (+x,
                // -y, +z), and i from 0 to 7 covers all eight corners.
                Vector3 corner = new Vector3((i & 1) == 0 ? -extents.x : extents.x,
                                             (i & 2) == 0 ? -extents.y : extents.y,
                                             (i & 4) == 0 ? -extents.z : extents.z);
                TMP_VECTORS[i] = transform.TransformPoint(box.center + corner);
            }

            // Seeding with the first corner means min and max start from a real point, with no
            // infinity sentinels.
            min = TMP_VECTORS[0];
            max = TMP_VECTORS[0];
            for (int i = 1; i < TMP_VECTORS.Length; i++)
            {
                min = Vector3.Min(min, TMP_VECTORS[i]);
                max = Vector3.Max(max, TMP_VECTORS[i]);
            }
        }
    }
}
