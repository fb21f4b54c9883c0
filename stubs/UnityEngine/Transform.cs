// Stand-in for Unity's UnityEngine.Transform and RectTransform (no Unity here): the hierarchy, local and world position/rotation/scale, UI rectangles.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform mParent;
        [NonSerialized] internal readonly List<Transform> mChildren = new List<Transform>();
        internal Vector3 mLocalPosition = Vector3.zero;
        internal Quaternion mLocalRotation = Quaternion.identity;
        internal Vector3 mLocalScale = Vector3.one;

        internal Transform()
        {
        }

        #region hierarchy
        public Transform parent
        {
            get { return mParent; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return mChildren.Count; }
        }

        public Transform GetChild(int index)
        {
            return mChildren[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == null || p.mDestroyed)
            {
                p = null;
            }
            if (ReferenceEquals(p, mParent))
            {
                return;
            }
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            if ((object)mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = p;
            if (p != null)
            {
                p.mChildren.Add(this);
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                mLocalScale = p == null ? scale : Div(scale, p.lossyScale);
            }
            gameObject.AwakeTree();
        }

        // 按路径查找子物体, 如 "A/B" (未激活的也能找到)
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.mChildren)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }
        #endregion

        #region local / world
        internal virtual Vector3 GetLocalPosition()
        {
            return mLocalPosition;
        }

        internal virtual void SetLocalPosition(Vector3 value)
        {
            mLocalPosition = value;
        }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return mLocalRotation; }
            set { mLocalRotation = value; }
        }

        public Vector3 localScale
        {
            get { return mLocalScale; }
            set { mLocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return mLocalRotation.eulerAngles; }
            set { mLocalRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return (object)mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
            set { localPosition = (object)mParent == null ? value : mParent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return (object)mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
            set { mLocalRotation = (object)mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale
        {
            // This is the plain componentwise product of the local scales up the parent chain.
            // Unity's lossyScale matches it only when no rotated ancestor has non-uniform scale.
            get { return (object)mParent == null ? mLocalScale : Vector3.Scale(mParent.lossyScale, mLocalScale); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 right
        {
            get { return rotation * Vector3.right; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            Vector3 p = localPosition + mLocalRotation * Vector3.Scale(mLocalScale, point);
            return (object)mParent == null ? p : mParent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            if ((object)mParent != null)
            {
                point = mParent.InverseTransformPoint(point);
            }
            return Div(Quaternion.Inverse(mLocalRotation) * (point - localPosition), mLocalScale);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f)
            {
                rotation = Quaternion.LookRotation(dir, worldUp);
            }
        }

        private static Vector3 Div(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
        #endregion
    }

    // UI 的矩形: 锚点、偏移、轴心; 拉伸的 UI 尺寸来自父矩形, 画布根的矩形是屏幕大小
    public sealed class RectTransform : Transform
    {
        private Vector2 mAnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 mAnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 mPivot = new Vector2(0.5f, 0.5f);
        private Vector2 mAnchoredPosition = Vector2.zero;
        private Vector2 mSizeDelta = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return mAnchorMin; }
            set { mAnchorMin = value; }
        }

        public Vector2 anchorMax
        {
            get { return mAnchorMax; }
            set { mAnchorMax = value; }
        }

        public Vector2 pivot
        {
            get { return mPivot; }
            set { mPivot = value; }
        }

        public Vector2 anchoredPosition
        {
            get { return mAnchoredPosition; }
            set { mAnchoredPosition = value; }
        }

        public Vector2 offsetMin
        {
            get { return new Vector2(mAnchoredPosition.x - mSizeDelta.x * mPivot.x, mAnchoredPosition.y - mSizeDelta.y * mPivot.y); }
            set
            {
                Vector2 old = offsetMin;
                float dx = value.x - old.x, dy = value.y - old.y;
                mSizeDelta = new Vector2(mSizeDelta.x - dx, mSizeDelta.y - dy);
                mAnchoredPosition = new Vector2(mAnchoredPosition.x + dx * (1f - mPivot.x), mAnchoredPosition.y + dy * (1f - mPivot.y));
            }
        }

        public Vector2 offsetMax
        {
            get { return new Vector2(mAnchoredPosition.x + mSizeDelta.x * (1f - mPivot.x), mAnchoredPosition.y + mSizeDelta.y * (1f - mPivot.y)); }
            set
            {
                Vector2 old = offsetMax;
                float dx = value.x - old.x, dy = value.y - old.y;
                mSizeDelta = new Vector2(mSizeDelta.x + dx, mSizeDelta.y + dy);
                mAnchoredPosition = new Vector2(mAnchoredPosition.x + dx * mPivot.x, mAnchoredPosition.y + dy * mPivot.y);
            }
        }

        public Rect rect
        {
            get
            {
                float w, h;
                RectTransform p = mParent as RectTransform;
                // Any parentless object with a Canvas takes the full screen size, whatever its
                // renderMode and with no scale factor. In Unity, a World Space canvas keeps its
                // own sizeDelta. For example, on a 1920x1080 screen with pivot (0.5, 0.5), the
                // rect here is (-960, -540, 1920, 1080).
                if (p == null && gameObject.GetComponent<Canvas>() != null)
                {
                    w = Screen.width;
                    h = Screen.height;
                }
                else
                {
                    Rect pr = p == null ? new Rect(0f, 0f, 0f, 0f) : p.rect;
                    w = pr.width * (mAnchorMax.x - mAnchorMin.x) + mSizeDelta.x;
                    h = pr.height * (mAnchorMax.y - mAnchorMin.y) + mSizeDelta.y;
                }
                return new Rect(-mPivot.x * w, -mPivot.y * h, w, h);
            }
        }

        // 本地坐标 = 父矩形里锚点的参考点 + anchoredPosition
        private Vector2 AnchorReference()
        {
            RectTransform p = mParent as RectTransform;
            if (p == null)
            {
                return Vector2.zero;
            }
            Rect pr = p.rect;
            return new Vector2(pr.x + pr.width * (mAnchorMin.x + (mAnchorMax.x - mAnchorMin.x) * mPivot.x),
                pr.y + pr.height * (mAnchorMin.y + (mAnchorMax.y - mAnchorMin.y) * mPivot.y));
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 r = AnchorReference();
            return new Vector3(r.x + mAnchoredPosition.x, r.y + mAnchoredPosition.y, mLocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            Vector2 r = AnchorReference();
            mAnchoredPosition = new Vector2(value.x - r.x, value.y - r.y);
            mLocalPosition = value;
        }
    }
}
