/*
 * Represents one ball in the selection list. It instantiates a prefab, places a spinning preview
 * ball inside it, and shows either a buy button or a select button depending on whether the local
 * store owns the ball. UpdateState sets the button visibility, the buy-button graying and the
 * selected marker. It runs on creation, on coin or diamond update events, and after a purchase. A
 * select click is forwarded through a UnityEvent to listeners such as the scene.
 */
namespace Play.Scene.Impl.Ball
{
    using System;
    using Common.UI;
    using Play.Config;
    using Play.Scene.Impl.Battle;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;
    using Audio;
    using Common.Event;
    using global::UI.Play.System;

    /// <summary>
    /// Concrete subclass so that a UnityEvent carrying a BallSceneItem argument can be
    /// instantiated.
    /// </summary>
    public class BallSceneItemEvent : UnityEvent<BallSceneItem>
    { }

    public class BallSceneItem
    {
        public BallInfo Info
        {
            get;
            private set;
        }
        public GameObject ResGameObject
        {
            get;
            private set;
        }

        public Transform ResTransform
        {
            get;
            private set;
        }

        public BattleBall Ball
        {
            get;
            private set;
        }

        private GameObject mBtnSelect;
        private GameObject mSelected;

        private GameObject mBtnBuy;
        
        private BallSceneItemEvent mEvent = new BallSceneItemEvent();

        public BallSceneItem(BallInfo info)
        {
            Info = info;
            ResGameObject = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("scene/ballsceneitem"));
            ResTransform = ResGameObject.transform;

            Ball = new BattleBall(Info.BallId, true);
            // The preview ball is parented at the item's origin with no rotation, so it moves with
            // the item.
            Ball.ResTransform.SetParent(ResTransform);
            Ball.ResTransform.localPosition = Vector3.zero;
            Ball.ResTransform.localRotation = Quaternion.identity;
    
            mBtnSelect = ResTransform.Find("UI/BtnSelect").gameObject;
            mSelected = ResTransform.Find("UI/Selected").gameObject;
            mBtnBuy = ResTransform.Find("UI/BtnBuy").gameObject;
            Text txt = mBtnBuy.transform.Find("Text").GetComponent<Text>();
            // The price label shows the coin cost when it is positive, otherwise the diamond cost.
            // A ball with both costs at zero shows "0".
            txt.text = info.CostCoin > 0 ? info.CostCoin.ToString() : info.CostDiamond.ToString();

            GameObject coin = ResTransform.Find("UI/BtnBuy/Coin").gameObject;
            // Each currency icon is shown only when that cost is positive.
            coin.SetActive(info.CostCoin > 0);
            GameObject gem = ResTransform.Find("UI/BtnBuy/Gem").gameObject;
            gem.SetActive(info.CostDiamond > 0);

            ButtonClickTrigger.Get(mBtnSelect).AddClickListener(OnClickStart);
            ButtonClickTrigger.Get(mBtnBuy).AddClickListener(OnClickBuy);

            LocalStore.AddEventListener("coin_update", OnCoinUpdate);
            LocalStore.AddEventListener("diamond_update", OnDiamondUpdate);

            UpdateState();
        }

        private void OnCoinUpdate(IEvent evt)
        {
            UpdateState();
        }

        private void OnDiamondUpdate(IEvent evt)
        {
            UpdateState();
        }

        private void OnClickStart()
        {
            mEvent.Invoke(this);
        }

        private void OnClickBuy()
        {
            // A purchase is refused silently when either balance is below its cost; this is the
            // same test that grays the button in UpdateState.
            if (LocalStore.Coin < Info.CostCoin || LocalStore.Diamond < Info.CostDiamond)
                return;

            string desc = string.Empty;
            if (Info.CostCoin > 0)
            {
                // The prompt text is formatted with the coin cost when it is positive, otherwise
                // with the diamond cost.
                desc = string.Format("是否花费{0}金币购买这个球？", Info.CostCoin);
            }
            else
            {
                desc = string.Format("是否花费{0}钻石购买这个球？", Info.CostDiamond);
            }

            // On confirmation, only one currency is deducted: coins if CostCoin is positive,
            // otherwise diamonds. For example, CostCoin 500 and CostDiamond 0 subtracts 500 coins
            // and leaves diamonds untouched.
            SystemPanel.ShowConfirm(desc, () =>
            {
                if (Info.CostCoin > 0)
                {
                    LocalStore.Coin -= Info.CostCoin;
                }
                else
                {
                    LocalStore.Diamond -= Info.CostDiamond;
                }

                LocalStore.SetBallHas(Info.BallId, true);
                // Refreshes this item right away so the select button replaces the buy button.
                UpdateState();

                TalkingDataFacade.ReportPurchaseBall(Info.BallId);
                // The reported amount uses the same coin-or-diamond choice as the deduction above.
                TalkingDataFacade.OnPurchase("Ball_" + Info.BallId, 1, Info.CostCoin > 0 ? Info.CostCoin : Info.CostDiamond);
            });
        }

        public void AddSelectListener(UnityAction<BallSceneItem> action)
        {
            mEvent.AddListener(action);
        }

        public void RemoveSelectListener(UnityAction<BallSceneItem> action)
        {
            mEvent.RemoveListener(action);
        }

        public void Update(float time)
        {
            // Spins the preview by passing elapsed seconds scaled by 10 as the move distance; for
            // example, 0.016 s becomes 0.16.
            Ball.OnMove(time * 10f);
        }

        public void UpdateState()
        {
            if (LocalStore.HasBall(Info.BallId))
            {
                mBtnBuy.SetActive(false);
                mBtnSelect.SetActive(true);
            }
            else
            {
                mBtnBuy.SetActive(true);
                mBtnSelect.SetActive(false);

                // The buy button stays visible but grayed while the player cannot afford the ball.
                if (LocalStore.Coin < Info.CostCoin || LocalStore.Diamond < Info.CostDiamond)
                {
                    Common.Utils.GrayImage(mBtnBuy.transform);
                }
                else
                {
                    Common.Utils.UnGrayImage(mBtnBuy.transform);
                }
            }

            // The selected marker depends only on the stored ball id, independent of the ownership
            // branch above.
            mSelected.SetActive(LocalStore.BallId == Info.BallId);
        }

        public void Dispose()
        {
            // Removes the store listeners first so no update event reaches an item whose objects
            // are gone.
            LocalStore.RemoveEventListener("coin_update", OnCoinUpdate);
            LocalStore.RemoveEventListener("diamond_update", OnDiamondUpdate);

            UnityEngine.Object.Destroy(ResGameObject);
            ResGameObject = null;
            ResTransform = null;

            Ball.Dispose();
            Ball = null;
        }
    }
}
