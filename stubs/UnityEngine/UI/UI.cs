// Stand-in for Unity's UnityEngine.UI (no Unity here): graphics keep their values (text, colour, fill); nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;

        // 这里什么都不绘制，也不生成网格
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
        }
    }

    // 界面网格的顶点 (这里不绘制，没有顶点)
    public class VertexHelper
    {
        public void Clear()
        {
        }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public float fillAmount { get; set; } = 1f;
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public enum ScreenMatchMode
        {
            MatchWidthOrHeight,
            Expand,
            Shrink
        }

        public ScaleMode uiScaleMode { get; set; }

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);

        public ScreenMatchMode screenMatchMode { get; set; }

        public float matchWidthOrHeight { get; set; }
    }

    /// <summary>
    /// An empty class here, so it finds no graphics under a pointer, unlike Unity's
    /// GraphicRaycaster, which raycasts the canvas's graphics for the EventSystem.
    /// </summary>
    public class GraphicRaycaster : UIBehaviour
    {
    }
}
