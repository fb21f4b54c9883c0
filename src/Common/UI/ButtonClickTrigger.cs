/*
 * Finds or adds a ButtonClickTrigger on an object; all click handling comes from UIClickTrigger.
 */
using UnityEngine;

namespace Common.UI
{
    /// <summary>
    /// 按钮点击：点击按钮时调用监听
    /// </summary>
    public class ButtonClickTrigger : UIClickTrigger
    {
        /// <summary>
        /// The new keyword hides the base Get so that callers get this subtype; the base Get would
        /// also return an existing ButtonClickTrigger, because that is a UIClickTrigger.
        /// </summary>
        public static new ButtonClickTrigger Get(GameObject go)
        {
            ButtonClickTrigger trigger = go.GetComponent<ButtonClickTrigger>();
            if (trigger == null)
            {
                trigger = go.AddComponent<ButtonClickTrigger>();
            }

            return trigger;
        }

        public static new ButtonClickTrigger Get(Component component)
        {
            return Get(component.gameObject);
        }
    }
}
