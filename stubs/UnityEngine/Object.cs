// Stand-in for Unity's UnityEngine.Object (no Unity here): names, Instantiate (deep copy of a GameObject tree), Destroy, null for destroyed objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool mDestroyed;
        [NonSerialized] internal bool mDestroyQueued;
        [NonSerialized] private string mName;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        #region null semantics (a destroyed object equals null, as in Unity)
        private static bool IsNull(Object o)
        {
            return (object)o == null || o.mDestroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            // 按引用比较, 这样 List/Dictionary 里的已销毁对象也不会互相混淆
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }
        #endregion

        #region Destroy
        public static void Destroy(Object obj)
        {
            if (IsNull(obj) || obj.mDestroyQueued)
            {
                return;
            }
            obj.mDestroyQueued = true;
            PlayerLoop.QueueDestroy(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // 这里只有一个场景, 没有场景切换, 什么都不用做
        }
        #endregion

        #region Instantiate
        // 游戏只复制预制体 (GameObject 树)
        public static T Instantiate<T>(T original) where T : Object
        {
            // Unity can also clone a component or another Object, returning the matching component
            // of the cloned GameObject; here anything but a GameObject throws this null error.
            GameObject srcGo = original as GameObject;
            if (IsNull(srcGo))
            {
                throw new ArgumentException("The GameObject you want to instantiate is null.");
            }

            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(srcGo, map);
            foreach (KeyValuePair<Object, Object> kv in map)
            {
                if (kv.Key is Component)
                {
                    CopyFields(kv.Key, kv.Value, map);
                }
            }
            root.name = srcGo.name + "(Clone)";
            root.AwakeTree();
            return (T)(Object)root;
        }

        private static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(src.name, false, src.transform is RectTransform);
            go.tag = src.tag;
            go.layer = src.layer;
            go.mActiveSelf = src.mActiveSelf;
            map[src] = go;
            map[src.transform] = go.transform;
            foreach (Component c in src.mComponents)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in src.transform.mChildren)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.mParent = go.transform;
                go.transform.mChildren.Add(childCopy.transform);
            }
            return go;
        }

        // 复制组件字段: 引擎组件复制全部字段 (标记 NonSerialized 的除外), 游戏脚本只复制 public 字段 (同 Unity 的序列化);
        // 指向树内物体的引用换成复制出的物体
        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Private game-script fields marked [SerializeField] are not copied, unlike
                    // Unity's serialization, and non-Object references such as lists, arrays or
                    // UnityEvents are shared with the source rather than deep-copied.
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || (!engine && !f.IsPublic))
                    {
                        continue;
                    }
                    object value = f.GetValue(src);
                    Object copy;
                    if (value is Object && map.TryGetValue((Object)value, out copy))
                    {
                        value = copy;
                    }
                    f.SetValue(dst, value);
                }
            }
        }
        #endregion
    }
}
