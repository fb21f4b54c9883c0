/*
 * Shared game constants: the four function prop types with cumulative spawn rates, the road
 * material loaded on first use, a colour for each environment level plus a default, and the
 * camera's position and look-at offsets relative to the ball. Read as a cumulative table, the
 * rates give individual chances of 30%, 25%, 20% and 25%. The default colour equals the first
 * level's colour.
 */
using Play.Road;
using UnityEngine;

namespace Play
{
    /// <summary>
    /// 游戏常量
    /// </summary>
    public class GameConst
    {
        #region 功能道具
        /// <summary>
        /// 功能道具：磁铁、障碍清理、护盾、双倍金币
        /// </summary>
        public static readonly int[] FUNCTION_PROPS = new int[]
        {
            RoadProp.TYPE_MAGNET,
            RoadProp.TYPE_CLEANER,
            RoadProp.TYPE_SHIELD,
            RoadProp.TYPE_2xMultiple,
        };

        /// <summary>
        /// 功能道具出现的累计概率，与FUNCTION_PROPS一一对应，最后一个为1
        /// </summary>
        public static readonly float[] FUNCTION_PROP_RATES = new float[] { 0.3f, 0.55f, 0.75f, 1f };
        #endregion

        #region 道路
        private static Material mRoadMaterial;

        /// <summary>
        /// 道路材质
        /// </summary>
        public static Material ROAD_MATERIAL
        {
            get
            {
                // Unity's == also treats a destroyed material as null, so the material is loaded
                // again from Resources/battle/road. If the asset is missing, the getter returns
                // null and retries on every access.
                if (mRoadMaterial == null)
                    mRoadMaterial = Resources.Load<Material>("battle/road");
                return mRoadMaterial;
            }
        }
        #endregion

        #region 环境
        /// <summary>
        /// 各级别的环境颜色
        /// </summary>
        public static readonly Color[] ENVIRONMENT_COLORS = new Color[]
        {
            new Color(0.55f, 0.80f, 0.95f, 1f),
            new Color(0.60f, 0.90f, 0.70f, 1f),
            new Color(0.95f, 0.85f, 0.55f, 1f),
            new Color(0.95f, 0.65f, 0.55f, 1f),
            new Color(0.80f, 0.60f, 0.95f, 1f),
            new Color(0.55f, 0.60f, 0.95f, 1f),
        };

        /// <summary>
        /// 默认环境颜色
        /// </summary>
        public static readonly Color ENVIRONMENT_DEFAULT_COLOR = new Color(0.55f, 0.80f, 0.95f, 1f);
        #endregion

        #region 相机
        /// <summary>
        /// 相机相对于球的位置（后上方）
        /// </summary>
        public static readonly Vector3 CAMERA_OFFSET_POSITION = new Vector3(0f, 4f, -4f);

        /// <summary>
        /// 相机注视点相对于球的位置（前方）
        /// </summary>
        public static readonly Vector3 CAMERA_OFFSET_LOOKAT = new Vector3(0f, 0f, 4f);
        #endregion
    }
}
