/*
 * Draws no mesh but still takes raycasts, so it catches clicks meant for lower UI.
 */
using UnityEngine.UI;

namespace Common.UI
{
    /// <summary>
    /// 只接收点击、不显示的图形：模态界面用它挡住下层界面的点击
    /// </summary>
    public class RaycastGraphic : Graphic
    {
        // 不生成网格，所以什么都不画
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
