// Stand-in for Unity's UnityEngine.Camera (no Unity here): Camera.main and ScreenPointToRay with a real projection; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public RenderTexture targetTexture { get; set; }

        public float aspect
        {
            // Fixed at 540/960 from Screen here, read-only and ignoring targetTexture, whereas
            // Unity's Camera.aspect can be assigned and follows the render target.
            get { return (float)Screen.width / Screen.height; }
        }

        // 场景里第一个启用的、物体激活且 tag 为 MainCamera 的相机
        public static Camera main
        {
            get
            {
                foreach (Camera c in PlayerLoop.sCameras)
                {
                    if (!c.mDestroyed && c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        // 屏幕像素坐标 (左下角为原点) 转为从近裁剪面出发的世界射线
        public Ray ScreenPointToRay(Vector3 position)
        {
            float nx = position.x / Screen.width * 2f - 1f;
            float ny = position.y / Screen.height * 2f - 1f;
            Vector3 origin, direction;
            if (orthographic)
            {
                origin = new Vector3(nx * orthographicSize * aspect, ny * orthographicSize, nearClipPlane);
                direction = Vector3.forward;
            }
            else
            {
                float tan = (float)System.Math.Tan(fieldOfView * 0.5f * System.Math.PI / 180.0);
                direction = new Vector3(nx * tan * aspect, ny * tan, 1f);
                origin = direction * nearClipPlane;
            }
            Quaternion rot = transform.rotation;
            return new Ray(transform.position + rot * origin, (rot * direction).normalized);
        }
    }
}
