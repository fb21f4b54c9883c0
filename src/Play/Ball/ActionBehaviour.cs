/*
 * Turns the ball's visible body to match how far it moved.
 */
using UnityEngine;

namespace Play.Ball
{
    /// <summary>
    /// 球的滚动表现：挂在球的预制体上
    /// 转动第一个子节点（球体），没有子节点时转动自身
    /// </summary>
    public class ActionBehaviour : MonoBehaviour
    {
        /// <summary>
        /// 球的半径
        /// </summary>
        public float radius = 0.5f;

        /// <summary>
        /// 球移动了distance，按滚动转动球体；album为图鉴（选球界面）展示时，绕竖直轴慢转
        /// </summary>
        public void OnMove(float distance, bool album)
        {
            Transform body = transform.childCount > 0 ? transform.GetChild(0) : transform;
            Quaternion rotation = album
                ? Quaternion.AngleAxis(distance, Vector3.up)
                : Quaternion.AngleAxis(distance / radius * Mathf.Rad2Deg, Vector3.right);
            // Multiplying on the left adds the new turn about the parent's axes, on top of the
            // current rotation.
            body.localRotation = rotation * body.localRotation;
        }
    }
}
