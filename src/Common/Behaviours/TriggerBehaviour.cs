/*
 * Lets other code react when a collider enters a trigger on this game object. Get finds or adds
 * the component, AddTriggerEnterListener chains callbacks into one delegate, and OnTriggerEnter
 * runs them all in the order added, passing the entering collider. SetTriggerEnable switches the
 * object's colliders on or off.
 */
using System;
using UnityEngine;

namespace Common.Behaviours
{
    /// <summary>
    /// 触发器：碰撞进入时调用监听
    /// </summary>
    public class TriggerBehaviour : MonoBehaviour
    {
        private Action<Collider> mEnterListeners;

        public static TriggerBehaviour Get(GameObject go)
        {
            TriggerBehaviour behaviour = go.GetComponent<TriggerBehaviour>();
            if (behaviour == null)
            {
                behaviour = go.AddComponent<TriggerBehaviour>();
            }

            return behaviour;
        }

        public void AddTriggerEnterListener(Action<Collider> listener)
        {
            // Adding the same action twice makes it run twice per enter, and there is no way to
            // remove a listener.
            mEnterListeners += listener;
        }

        /// <summary>
        /// 开关对象上的碰撞体（脚本禁用时仍会收到触发消息，所以关碰撞体）
        /// </summary>
        public void SetTriggerEnable(bool enable)
        {
            Collider[] colliders = GetComponents<Collider>();
            for (int i = 0; i < colliders.Length; i++)
            {
                colliders[i].enabled = enable;
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (mEnterListeners != null)
            {
                mEnterListeners(other);
            }
        }
    }
}
