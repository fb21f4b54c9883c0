/*
 * Component on a scene-surviving object that gives the managers a per-frame hook and a host for
 * coroutines.
 */
using System;
using UnityEngine;

namespace Common.Manager
{
    /// <summary>
    /// 管理器挂在常驻对象上的脚本：每帧回调，并提供协程
    /// </summary>
    internal class ManagerBehaviour : MonoBehaviour
    {
        public Action onUpdate;

        /// <summary>
        /// 创建常驻对象（切换场景不销毁）
        /// </summary>
        public static ManagerBehaviour Create(string name)
        {
            GameObject go = new GameObject(name);
            // DontDestroyOnLoad keeps the object, and any coroutines running on it, alive across
            // scene loads.
            UnityEngine.Object.DontDestroyOnLoad(go);
            return go.AddComponent<ManagerBehaviour>();
        }

        private void Update()
        {
            if (onUpdate != null)
            {
                onUpdate();
            }
        }
    }
}
