// Stand-in for Unity's UnityEngine.GameObject (no Unity here): components, active state, tag and layer.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActiveSelf = true;
        internal readonly bool mIsAsset;
        private Transform mTransform;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, false, false)
        {
        }

        public GameObject(string name, params Type[] components)
            : this(name, false, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
            {
                AddComponent(t);
            }
        }

        // asset: 资源 (预制体), 不在场景里: 没有 Awake/Update/触发器
        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            mIsAsset = asset;
            tag = "Untagged";
            mTransform = rect ? new RectTransform() : new Transform();
            Attach(mTransform);
            if (!asset)
            {
                PlayerLoop.Register(this);
            }
        }

        public Transform transform
        {
            get { return mTransform; }
        }

        public int layer { get; set; }

        /// <summary>
        /// Any string is accepted here; Unity throws when the tag is not defined in the project's
        /// tag list.
        /// </summary>
        public string tag { get; set; }

        #region active
        public bool activeSelf
        {
            get { return mActiveSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = mTransform; (object)t != null; t = t.mParent)
                {
                    if (!t.gameObject.mActiveSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Activation only sends Awake, through AwakeTree; Unity also sends OnEnable and OnDisable
        /// to scripts during SetActive.
        /// </summary>
        public void SetActive(bool value)
        {
            if (mActiveSelf == value)
            {
                return;
            }
            mActiveSelf = value;
            if (value)
            {
                AwakeTree();
            }
        }

        // 激活的 (场景里的) 物体上还没 Awake 的脚本调用 Awake
        internal void AwakeTree()
        {
            if (mIsAsset || mDestroyed || !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in mComponents.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.mAwoken && !mb.mDestroyed)
                {
                    mb.mAwoken = true;
                    Messages.Send(mb, "Awake");
                }
            }
            foreach (Transform child in mTransform.mChildren.ToArray())
            {
                child.gameObject.AwakeTree();
            }
        }
        #endregion

        #region components
        internal void Attach(Component c)
        {
            c.mGameObject = this;
            mComponents.Add(c);
            if (!mIsAsset)
            {
                PlayerLoop.Register(c);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // Unity replaces the Transform when a RectTransform is added later; here the Transform
            // kind is fixed at construction, so that call throws.
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (!type.IsInstanceOfType(mTransform))
                {
                    throw new NotSupportedException("AddComponent(" + type.Name + ") on " + name + ": create the GameObject with typeof(RectTransform) instead");
                }
                return mTransform;
            }
            // RequireComponent and DisallowMultipleComponent are not checked, unlike Unity, so
            // required components are not added and duplicates are allowed.
            Component c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && !mIsAsset && activeInHierarchy)
            {
                mb.mAwoken = true;
                Messages.Send(mb, "Awake");
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in mComponents)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> list = new List<T>();
            foreach (Component c in mComponents)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            return list.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> list = new List<T>();
            CollectInChildren(list, includeInactive);
            return list.ToArray();
        }

        private void CollectInChildren<T>(List<T> list, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            foreach (Component c in mComponents)
            {
                if (c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            foreach (Transform child in mTransform.mChildren)
            {
                child.gameObject.CollectInChildren(list, includeInactive);
            }
        }

        /// <summary>
        /// Inactive parents are searched too; Unity's default GetComponentInParent skips components
        /// on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = mTransform; (object)t != null; t = t.mParent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }
        #endregion
    }
}
