/*
 * Base for every UI panel. The constructor instantiates the panel's object through the overridable
 * CreateGameObject and sets it to layer 5, but Init runs only later, from OnAddToHierarchy.
 * Dispose destroys the object and clears both references, so they are null afterwards.
 */
using UnityEngine;

namespace UI
{
    public abstract class UIBase
    {
        public UIType type;

        public UIBase(string resPath)
        {
            IsModal = true;
            IsClearable = true;

            ResPath = resPath;
            // This is a virtual call from the constructor, so overrides run before the derived
            // constructor body and must not depend on fields that body sets.
            ResGameObject = CreateGameObject(resPath);
            ResTransform = ResGameObject.transform;

            Common.Utils.SetLayer(ResGameObject, 5, true);
        }

        public bool IsModal { get; set; }
        public bool IsClearable { get; set; }

        private bool mIsShowOnTop;
        public bool IsShowOnTop
        {
            get
            {
                return mIsShowOnTop;
            }
            // Setting the value, even to the same one, always calls OnShowOnTopUpdate.
            internal set
            {
                mIsShowOnTop = value;
                OnShowOnTopUpdate();
            }
        }

        public string ResPath { get; private set; }
        public GameObject ResGameObject { get; private set; }
        public Transform ResTransform { get; private set; }

        protected virtual GameObject CreateGameObject(string resPath)
        {
            return GameObject.Instantiate(Resources.Load<GameObject>(resPath));
        }

        protected virtual void Init()
        {
        }

        internal virtual void OnAddToHierarchy()
        {
            Init();
        }

        protected virtual void OnShowOnTopUpdate()
        {
        }

        public virtual void Dispose()
        {
            if (ResGameObject != null)
            {
                GameObject.Destroy(ResGameObject);
                ResGameObject = null;
            }

            ResTransform = null;
        }
    }
}
