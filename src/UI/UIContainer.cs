/*
 * Wraps one UI in a full-screen holder object placed under the canvas layer for its UI layer, and
 * tracks whether the UI is shown, visible and on top. The visibility and on-top flags may be set
 * before Show; they are stored and applied once the holder exists. Hiding is done by moving the
 * holder far away rather than deactivating it. Close detaches the UI, optionally disposes it, and
 * destroys the holder.
 */
using UnityEngine;
using Common.UI;
using System;

namespace UI
{
    public class UIContainer
    {
        /// <summary>
        /// Hidden containers are moved to this offset from their parent, and their objects stay
        /// active.
        /// </summary>
        private static Vector3 UN_VISIBLE_POSITION = new Vector3(10000.0f, 10000.0f, 10000.0f);

        private RectTransform mCanvasLayer;
        private RectTransform mContainer;
        private Vector3 mContainerOrgPosition;
        private bool mIsShow;
        private bool mIsShowOnTop;
        private Action mCallback;

        public UIContainer(UIBase ui, int uiLayer)
        {
            UI = ui;
            UILayer = uiLayer;

            // New containers start visible; UIManager's layer reset may hide them later.
            IsVisible = true;

            mCanvasLayer = UICanvasManager.Instance.GetUILayer(UILayer);
        }

        public UIBase UI { get; private set; }

        public int UILayer { get; private set; }

        public bool IsVisible { get; private set; }

        public bool IsShowOnTop
        {
            get
            {
                return mIsShowOnTop;
            }
            set
            {
                if (mIsShowOnTop == value)
                {
                    return;
                }

                mIsShowOnTop = value;

                UpdateShowOnTop();
            }
        }

        public void SetVisible(bool value)
        {
            if (IsVisible == value)
            {
                return;
            }

            IsVisible = value;
            UpdateVisible();
        }

        private void UpdateVisible()
        {
            // Before Show there is no holder, so the flag is only stored here. Show applies it
            // through its own UpdateVisible call.
            if (!mIsShow)
            {
                return;
            }

            if (IsVisible)
            {
                mContainer.localPosition = mContainerOrgPosition;
            }
            else
            {
                mContainer.localPosition = UN_VISIBLE_POSITION;
            }
        }

        public void Show(Action callback)
        {
            // A second Show on a shown container is ignored, and so is its callback.
            if (mIsShow)
            {
                return;
            }

            mIsShow = true;
            mCallback = callback;

            mContainer = new GameObject("UI", new System.Type[] { typeof(RectTransform) }).transform as RectTransform;
            mContainer.gameObject.layer = 5;
            // Anchors from 0 to 1 with zero offsets stretch the holder to fill the canvas layer.
            mContainer.anchorMin = Vector2.zero;
            mContainer.anchorMax = Vector2.one;
            mContainer.offsetMin = Vector2.zero;
            mContainer.offsetMax = Vector2.zero;
            if (UI.IsModal)
            {
                mContainer.gameObject.AddComponent<RaycastGraphic>();
            }
            mContainer.SetParent(mCanvasLayer, false);
            // Recorded after parenting, so restoring visibility returns the holder to its position
            // relative to the layer.
            mContainerOrgPosition = mContainer.localPosition;

            UpdateVisible();

            OnShow();
        }

        private void OnShow()
        {
            UI.ResGameObject.transform.SetParent(mContainer, false);
            UI.OnAddToHierarchy();

            UpdateShowOnTop();

            if (mCallback != null)
            {
                // The callback fires once per Show and is then cleared so it cannot run again.
                mCallback();
                mCallback = null;
            }
        }

        private void UpdateShowOnTop()
        {
            if (!mIsShow)
            {
                return;
            }

            UI.IsShowOnTop = mIsShowOnTop;
        }

        public void Close(bool isDispose)
        {
            if (!mIsShow)
            {
                return;
            }

            // Cleared while mIsShow is still true, so the UI itself receives IsShowOnTop false
            // before the container stops forwarding it.
            IsShowOnTop = false;
            mIsShow = false;
            // Detaching first keeps the UI's object from being destroyed with the holder, so a UI
            // that is not disposed can be shown again.
            UI.ResGameObject.transform.SetParent(null, false);
            if (isDispose)
            {
                UI.Dispose();
                UI = null;
            }

            GameObject.Destroy(mContainer.gameObject);
            mContainer = null;
        }
    }
}
