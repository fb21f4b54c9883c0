/*
 * Small game helpers: reset the main camera and open the store's review page.
 */
using UnityEngine;

namespace Play
{
    /// <summary>
    /// 游戏工具方法
    /// </summary>
    public class GameUtils
    {
        /// <summary>
        /// 将主相机放回道路起点的视角（与战斗开始时相同）
        /// </summary>
        public static void ResetCamera()
        {
            Transform transform = Camera.main.transform;
            transform.position = GameConst.CAMERA_OFFSET_POSITION;
            // Uses the offsets as absolute positions, as if the ball were at the origin;
            // Vector3.forward as the up hint tilts the top of the view toward +z.
            transform.LookAt(GameConst.CAMERA_OFFSET_LOOKAT, Vector3.forward);
        }

        /// <summary>
        /// 打开应用商店的评论页
        /// </summary>
        public static void LinkToComment()
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
    }
}
