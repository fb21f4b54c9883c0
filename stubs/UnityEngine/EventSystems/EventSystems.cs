// Stand-in for Unity's UnityEngine.EventSystems (no Unity here): the input module and pointer clicks the host sends to a GameObject.
using System;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
        /// <summary>
        /// Only position is set here; Unity's PointerEventData also carries the button, click
        /// count, pointer id and raycast results.
        /// </summary>
        public Vector2 position { get; set; }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
    }

    public class StandaloneInputModule : UIBehaviour
    {
        internal static bool sPointerOver;

        public void ActivateModule()
        {
        }

        // 宿主向 UI 发送点击期间为 true
        public bool IsPointerOverGameObject(int pointerId)
        {
            // pointerId is ignored and no raycast is done, so this is true only while
            // ExecuteEvents.Click is calling handlers; Unity instead tests what lies under that
            // pointer.
            return sPointerOver;
        }
    }

    public static class ExecuteEvents
    {
        // 把点击发给 go 及其祖先中最近的带 IPointerClickHandler 的物体 (该物体上所有这样的组件);
        // 所在画布的 GraphicRaycaster 被禁用时 (UIManager.Lock) 什么都不做
        public static bool Click(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
            {
                return false;
            }
            UnityEngine.UI.GraphicRaycaster raycaster = NearestRaycaster(go.transform);
            if (raycaster != null && !raycaster.enabled)
            {
                return false;
            }
            for (Transform t = go.transform; t != null; t = t.parent)
            {
                IPointerClickHandler[] handlers = t.gameObject.GetComponents<IPointerClickHandler>();
                if (handlers.Length == 0)
                {
                    continue;
                }
                Vector3 mouse = Input.mousePosition;
                PointerEventData data = new PointerEventData();
                data.position = new Vector2(mouse.x, mouse.y);
                StandaloneInputModule.sPointerOver = true;
                try
                {
                    foreach (IPointerClickHandler h in handlers)
                    {
                        Behaviour b = h as Behaviour;
                        if (b != null && !b.isActiveAndEnabled)
                        {
                            continue;
                        }
                        try
                        {
                            h.OnPointerClick(data);
                        }
                        catch (Exception e)
                        {
                            Debug.LogError(e.ToString());
                        }
                    }
                }
                finally
                {
                    StandaloneInputModule.sPointerOver = false;
                }
                return true;
            }
            return false;
        }

        // 最近的画布上的 GraphicRaycaster
        private static UnityEngine.UI.GraphicRaycaster NearestRaycaster(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                if (t.GetComponent<Canvas>() != null)
                {
                    return t.GetComponent<UnityEngine.UI.GraphicRaycaster>();
                }
            }
            return null;
        }
    }
}
