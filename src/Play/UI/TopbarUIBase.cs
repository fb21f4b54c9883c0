/*
 * Builds a full-screen container that holds a screen's own prefab plus a shared top bar, and keeps
 * the bar's coin and gem labels in step with LocalStore. The base constructor calls
 * CreateGameObject, so ResContent and ResTopBar are set before Init runs. Init then reads the
 * labels, fills them once and subscribes to the two store events, and Dispose unsubscribes before
 * the base destroys the objects.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Play.UI
{
    public class TopbarUIBase : global::UI.UIBase
    {
        public TopbarUIBase(string resPath) : base(resPath)
        {
        }

        public Transform ResTopBar { get; private set; }
        public Transform ResContent { get; private set; }

        /// <summary>
        /// Anchors of 0..1 with zero offsets make the container fill its parent. The top bar is
        /// parented after the content, so it comes later among the siblings and draws above it.
        /// </summary>
        protected override GameObject CreateGameObject(string resPath)
        {
            GameObject container = new GameObject("TopbarContainer", typeof(RectTransform));
            RectTransform rtContainer = container.GetComponent<RectTransform>();
            rtContainer.anchorMin = Vector2.zero;
            rtContainer.anchorMax = Vector2.one;
            rtContainer.offsetMin = Vector2.zero;
            rtContainer.offsetMax = Vector2.zero;

            GameObject content = GameObject.Instantiate(Resources.Load<GameObject>(resPath));
            ResContent = content.transform;
            ResContent.SetParent(rtContainer, false);

            GameObject res = GameObject.Instantiate(Resources.Load<GameObject>("ui/topbarui"));
            ResTopBar = res.transform;
            ResTopBar.SetParent(rtContainer, false);

            return container;
        }

        private Text mTxtCoin;
        private Text mTxtGem;

        protected override void Init()
        {
            base.Init();

            // These paths are relative to the top bar prefab. A missing child makes Find return
            // null, and GetComponent then throws.
            mTxtCoin = ResTopBar.Find("CoinContainer/TxtCoin").GetComponent<Text>();
            mTxtGem = ResTopBar.Find("GemContainer/TxtGem").GetComponent<Text>();

            UpdateTxtCoin();
            UpdateTxtGem();

            LocalStore.AddEventListener("coin_update", OnCoinUpdate);
            LocalStore.AddEventListener("diamond_update", OnGemUpdate);
        }

        private void OnCoinUpdate(Common.Event.IEvent evt)
        {
            UpdateTxtCoin();
        }

        private void OnGemUpdate(Common.Event.IEvent evt)
        {
            UpdateTxtGem();
        }

        private void UpdateTxtCoin()
        {
            mTxtCoin.text = LocalStore.Coin.ToString();
        }

        private void UpdateTxtGem()
        {
            mTxtGem.text = LocalStore.Diamond.ToString();
        }

        public override void Dispose()
        {
            LocalStore.RemoveEventListener("coin_update", OnCoinUpdate);
            LocalStore.RemoveEventListener("diamond_update", OnGemUpdate);

            base.Dispose();
        }
    }
}
