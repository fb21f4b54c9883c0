/*
 * Lets code react to UI clicks on an object. Get finds or adds the component, listeners are
 * chained into one delegate, and the EventSystem's pointer-click callback runs them all in the
 * order added. Clicks arrive only when the scene's EventSystem raycasts hit this object.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Common.UI
{
    /// <summary>
    /// 界面点击：点击对象时调用监听
    /// </summary>
    public class UIClickTrigger : MonoBehaviour, IPointerClickHandler
    {
        private Action mListeners;

        public static UIClickTrigger Get(GameObject go)
        {
            UIClickTrigger trigger = go.GetComponent<UIClickTrigger>();
            if (trigger == null)
            {
                trigger = go.AddComponent<UIClickTrigger>();
            }

            return trigger;
        }

        public static UIClickTrigger Get(Component component)
        {
            return Get(component.gameObject);
        }

        public void AddClickListener(Action listener)
        {
            // Adding the same action twice makes it run twice per click; listeners cannot be
            // removed.
            mListeners += listener;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (mListeners != null)
            {
                mListeners();
            }
        }
    }
}
