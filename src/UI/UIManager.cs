/*
 * Keeps a stack of UI containers per layer, treating later entries of UILayer.GetLayers as higher
 * layers, plus a map from each UI to its container. Adding a UI pushes a new container, shows it,
 * and moves the on-top flag to it when its layer is not below the current top. Removing a UI, and
 * Clear, pop containers and hand the flag to whatever Peek then finds. After each change,
 * ResetLayer walks all containers from the top down and hides everything under the first
 * non-Normal UI. Pointer checks and locking are passed straight to UICanvasManager.
 */
using System.Collections.Generic;
using System;

namespace UI
{
    /// <summary>
    /// 界面管理
    /// </summary>
    public class UIManager
    {
        /// <summary>
        /// Created on first access to Instance.
        /// </summary>
        private static UIManager mInstance;

        private int[] mLayers;
        private Dictionary<UIBase, UIContainer> mUIMapping = new Dictionary<UIBase, UIContainer>();
        private Dictionary<int, List<UIContainer>> mLayerMapping = new Dictionary<int, List<UIContainer>>();

        private UIManager()
        {
            int[] layers = UILayer.GetLayers();
            mLayers = new int[layers.Length];
            // A private copy, so later changes to the array returned by GetLayers do not alter the
            // layer order.
            Array.Copy(layers, 0, mLayers, 0, layers.Length);
        }

        public static UIManager Instance
        {
            get
            {
                return mInstance ?? (mInstance = new UIManager());
            }
        }

        /// <summary>
        /// 添加一个界面
        /// </summary>
        public void AddUI(UIBase ui, int uiLayer)
        {
            // Adding a UI that is already managed does nothing.
            if (mUIMapping.ContainsKey(ui))
            {
                return;
            }

            UIContainer lastTopContainer = Peek();
            // Set to -1 when nothing is open, so any new UI takes the top flag.
            int lastUILayer = lastTopContainer != null ? lastTopContainer.UILayer : -1;
            // A UI added to a lower layer than the current top leaves the current top in place and
            // does not get the flag itself.
            if (lastTopContainer != null && lastTopContainer.UILayer <= uiLayer)
            {
                lastTopContainer.IsShowOnTop = false;
            }

            UIContainer newUIContainer = new UIContainer(ui, uiLayer);
            mUIMapping.Add(ui, newUIContainer);
            Push(uiLayer, newUIContainer);
            // Show calls OnShowCompleted synchronously from its OnShow step, so visibility is
            // reset before the flag is set below.
            newUIContainer.Show(OnShowCompleted);

            if (lastUILayer <= uiLayer)
            {
                newUIContainer.IsShowOnTop = true;
            }
        }

        private void OnShowCompleted()
        {
            ResetLayer();
        }

        private void ResetLayer()
        {
            bool isSet = false;
            // Runs from the highest layer down and, within each layer, from newest to oldest.
            // Containers stay visible until the first one whose UI type is not Normal; that one is
            // shown too, and every container below it is hidden. For example, top-down A Normal, B
            // non-Normal, C: A and B show, C hides.
            for (int i = mLayers.Length - 1; i >= 0; i--)
            {
                int layer = mLayers[i];
                List<UIContainer> uiList;
                if (mLayerMapping.TryGetValue(layer, out uiList))
                {
                    for (int j = uiList.Count - 1;j >= 0; j--)
                    {
                        UIContainer uiContainer = uiList[j];
                        if (isSet)
                        {
                            uiContainer.SetVisible(false);
                        }
                        else
                        {
                            uiContainer.SetVisible(true);
                            isSet = uiContainer.UI.type != UIType.Normal;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 关闭界面
        /// </summary>
        public void RemoveUI(UIBase ui, bool autoDispose = true)
        {
            UIContainer uiContainer;
            if (mUIMapping.TryGetValue(ui, out uiContainer))
            {
                // Checked before removal, since afterwards Peek would return a different
                // container.
                bool isTop = Peek() == uiContainer;
                List<UIContainer> list = mLayerMapping[uiContainer.UILayer];
                list.Remove(uiContainer);
                mUIMapping.Remove(ui);
                // With the default autoDispose the UI's Dispose runs; passing false leaves the UI
                // undisposed and only detached.
                uiContainer.Close(autoDispose);

                // Only removing the top passes the flag down; removing a lower UI leaves the top
                // untouched.
                if (isTop)
                {
                    UIContainer top = Peek();
                    if (top != null)
                    {
                        top.IsShowOnTop = true;
                    }
                }

                ResetLayer();
            }
        }

        private UIContainer Peek()
        {
            // Returns the newest container of the highest non-empty layer, or null when every
            // layer is empty.
            for (int i = mLayers.Length - 1; i >= 0; i--)
            {
                int layer = mLayers[i];
                List<UIContainer> uiList;
                if (mLayerMapping.TryGetValue(layer, out uiList) && uiList.Count > 0)
                {
                    return uiList[uiList.Count - 1];
                }
            }

            return null;
        }

        private void Push(int uiLayer, UIContainer container)
        {
            List<UIContainer> list;
            if (!mLayerMapping.TryGetValue(uiLayer, out list))
            {
                list = new List<UIContainer>();
                mLayerMapping.Add(uiLayer, list);
            }

            list.Add(container);
        }

        /// <summary>
        /// 清除未锁定界面
        /// </summary>
        public void Clear()
        {
            foreach (KeyValuePair<int, List<UIContainer>> kv in mLayerMapping)
            {
                // Walks backwards so RemoveAt skips no entries. Only the lists change, not the
                // dictionary, so the foreach stays valid.
                for (int i = kv.Value.Count - 1; i >= 0; --i)
                {
                    UIContainer container = kv.Value[i];
                    // UIs whose IsClearable is false stay open.
                    if (container.UI.IsClearable)
                    {
                        mUIMapping.Remove(container.UI);
                        kv.Value.RemoveAt(i);
                        container.Close(true);
                    }
                }
            }

            UIContainer top = Peek();
            if (top != null)
            {
                // Set even if the top did not change, because the setter ignores an assignment of
                // the same value.
                top.IsShowOnTop = true;
            }

            ResetLayer();
        }

        public bool IsPointerOverGameObject()
        {
            return UICanvasManager.Instance.IsPointerOverGameObject();
        }

        public void Lock(string key = "default")
        {
            UICanvasManager.Instance.Lock(key);
        }

        public void UnLock(string key = "default")
        {
            UICanvasManager.Instance.UnLock(key);
        }
    }
}
