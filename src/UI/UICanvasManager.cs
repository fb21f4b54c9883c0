/*
 * Lazily creates, once per run, the persistent UI root: an event system, a screen-space overlay
 * canvas scaled to a 540x960 reference, and one full-screen child per UILayer id, looked up
 * through GetUILayer. It also exposes the canvas sizes and a keyed lock counter that turns off
 * raycasting, and so all UI clicks, while any key is held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;

namespace UI
{
    public class UICanvasManager
    {
        public const int UI_WIDTH = 540;
        public const int UI_HEIGHT = 960;

        private static UICanvasManager mInstance;

        private bool mIsLock;

        /// <summary>
        /// Order matters: the event system and canvas are parented under UIContainer, and the layer
        /// rects under the canvas, so each step needs the one before it.
        /// </summary>
        private UICanvasManager()
        {
            InitContainer();
            InitEventSystem();
            InitCanvas();
            InitUI();
        }

        public static UICanvasManager Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new UICanvasManager();
                }

                return mInstance;
            }
        }

        public GameObject UIContainer { get; private set; }
        public GameObject UIEventSystem { get; private set; }
        public StandaloneInputModule InputModule { get; private set; }
        public GameObject UICanvasGameObject { get; private set; }
        public Canvas UICanvas { get; private set; }
        public GraphicRaycaster Raycaster { get; private set; }

        private Dictionary<int, RectTransform> mLayerMap = new Dictionary<int, RectTransform>();

        private void InitContainer()
        {
            UIContainer = new GameObject("UIContainer");
            UIContainer.transform.position = new Vector3(10000.0f, 10000.0f, 10000.0f);
            // Keeps the root, and everything under it, alive across scene loads.
            GameObject.DontDestroyOnLoad(UIContainer);
        }

        private void InitEventSystem()
        {
            UIEventSystem = new GameObject("EventSystem");
            UIEventSystem.transform.SetParent(UIContainer.transform, false);
            InputModule = UIEventSystem.AddComponent<StandaloneInputModule>();
            InputModule.ActivateModule();
        }

        private void InitCanvas()
        {
            UICanvasGameObject = new GameObject("UICanvas", new System.Type[] { typeof(RectTransform) });
            UICanvasGameObject.transform.SetParent(UIContainer.transform);
            UICanvasGameObject.layer = 5;

            UICanvas = UICanvasGameObject.AddComponent<Canvas>();
            UICanvas.renderMode = RenderMode.ScreenSpaceOverlay;

            CanvasScaler canvasScaler = UICanvasGameObject.AddComponent<CanvasScaler>();
            // With matchWidthOrHeight at 0 the scale follows width only. A 1080x1920 screen gives
            // scale 2, and a 1080x2340 screen also gives 2, so the canvas stays 540 wide and grows
            // to 1170 tall.
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            canvasScaler.referenceResolution = new Vector2(UI_WIDTH, UI_HEIGHT);
            canvasScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;
            canvasScaler.matchWidthOrHeight = 0.0f;

            Raycaster = UICanvasGameObject.AddComponent<GraphicRaycaster>();
        }

        private void InitUI()
        {
            int[] layers = UILayer.GetLayers();
            // Layers come sorted ascending, so each is created after the lower ones and, as a
            // later sibling, draws above them; Top (4) ends up frontmost.
            for (int i = 0; i < layers.Length; i++)
            {
                RectTransform rectTransform = CreateTransform(UILayer.GetLayerName(layers[i]));
                mLayerMap.Add(layers[i], rectTransform);
            }
        }

        /// <summary>
        /// The Base layer stretches over the whole canvas, so this matches CanvasWidth, in
        /// reference units rather than pixels.
        /// </summary>
        public float UIWidth
        {
            get
            {
                RectTransform rectTransform = GetUILayer(UILayer.Base);
                return rectTransform.rect.width;
            }
        }

        public float UIHeight
        {
            get
            {
                RectTransform rectTransform = GetUILayer(UILayer.Base);
                return rectTransform.rect.height;
            }
        }

        public float CanvasWidth
        {
            get
            {
                return (UICanvasGameObject.transform as RectTransform).rect.width;
            }
        }

        public float CanvasHeight
        {
            get
            {
                return (UICanvasGameObject.transform as RectTransform).rect.height;
            }
        }

        public RectTransform GetUILayer(int layer)
        {
            // Throws KeyNotFoundException for an id not returned by UILayer.GetLayers.
            return mLayerMap[layer];
        }

        public bool IsPointerOverGameObject()
        {
            return InputModule.IsPointerOverGameObject(-1);
        }

        /// <summary>
        /// Per-key lock counts; a key is present only while its count is above zero.
        /// </summary>
        private Dictionary<string, int> mLockMapping = new Dictionary<string, int>();

        /// <summary>
        /// Locks nest: calling Lock("a") twice and then UnLock("a") once leaves a count of 1, so
        /// input stays blocked until the second UnLock.
        /// </summary>
        public void Lock(string key)
        {
            if (mLockMapping.ContainsKey(key))
            {
                mLockMapping[key] = mLockMapping[key] + 1;
            }
            else
            {
                mLockMapping.Add(key, 1);
            }

            UpdateLock();
        }

        /// <summary>
        /// An unknown key is ignored, so extra UnLock calls cannot drive a count negative.
        /// </summary>
        public void UnLock(string key)
        {
            if (mLockMapping.ContainsKey(key))
            {
                int lockCount = mLockMapping[key];
                lockCount--;
                if (lockCount <= 0)
                {
                    mLockMapping.Remove(key);
                }
                else
                {
                    mLockMapping[key] = lockCount;
                }

                UpdateLock();
            }
        }

        private void UpdateLock()
        {
            // The UI is locked while any key remains, and the raycaster is only touched when that
            // state changes.
            bool lockStatus = mLockMapping.Count > 0;
            if (lockStatus == mIsLock)
            {
                return;
            }

            Raycaster.enabled = !lockStatus;
            mIsLock = lockStatus;
        }

        /// <summary>
        /// Stretches the rect over the canvas with zero offsets and a bottom-left pivot.
        /// </summary>
        private RectTransform CreateTransform(string name)
        {
            GameObject go = new GameObject(name, new System.Type[] { typeof(RectTransform) });
            go.layer = 5;

            RectTransform rectTransform = go.transform as RectTransform;
            rectTransform.SetParent(UICanvasGameObject.transform, false);
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.one;
            rectTransform.pivot = Vector2.zero;
            rectTransform.offsetMax = Vector2.zero;
            rectTransform.offsetMin = Vector2.zero;

            return rectTransform;
        }
    }
}
