/*
 * Drives one upgrade row of a panel. It binds to child objects of the given transform and shows
 * the current level's description, the level markers and the next level's price. When the button
 * is clicked, it spends coins or diamonds from LocalStore to raise the level. The constructor
 * finds the children, draws the row once, then subscribes to coin and diamond update events so the
 * button's gray state follows the balances. Every refresh goes through the private Update method,
 * which reads the level from LocalStore and level data from RoadPropConfig. Dispose must be called
 * to drop the two event subscriptions.
 */
using System.Collections.Generic;
using Common.Event;
using UnityEngine;
using UnityEngine.UI;

namespace Play.UI
{
    public class UpgradeItem
    {
        /// <summary>
        /// Prop type key used for every LocalStore level lookup and every RoadPropConfig query.
        /// </summary>
        private int mType;
        private Text mTxtDesc;
        private List<GameObject> mLvGameObjects;
        private GameObject mBtnUpgrade;
        private GameObject mCoinIcon;
        private GameObject mGemIcon;
        private Text mTxtCost;

        public UpgradeItem(int type, Transform transform)
        {
            mType = type;
            mTxtDesc = transform.Find("TxtDesc").GetComponent<Text>();

            Transform lvsTransform = transform.Find("LvContainer");
            // Each child of LvContainer is one level marker. Update parses their names as
            // integers, so every child must be named with a number or int.Parse throws.
            mLvGameObjects = new List<GameObject>(lvsTransform.childCount);
            for (int i = 0; i < lvsTransform.childCount; i++)
            {
                mLvGameObjects.Add(lvsTransform.GetChild(i).gameObject);
            }

            mBtnUpgrade = transform.Find("BtnUpgrade").gameObject;
            Common.UI.ButtonClickTrigger.Get(mBtnUpgrade).AddClickListener(OnClickUpgrade);

            mCoinIcon = transform.Find("BtnUpgrade/Icon/Coin").gameObject;
            mGemIcon = transform.Find("BtnUpgrade/Icon/Gem").gameObject;
            mTxtCost = transform.Find("BtnUpgrade/Txt").GetComponent<Text>();

            // Draws the initial state before subscribing, so the row is correct even if no
            // currency event ever fires.
            Update();

            LocalStore.AddEventListener("coin_update", OnCoinUpdate);
            LocalStore.AddEventListener("diamond_update", OnDiamondUpdate);
        }

        private void OnCoinUpdate(IEvent evt)
        {
            Update();
        }

        private void OnDiamondUpdate(IEvent evt)
        {
            Update();
        }

        private void OnClickUpgrade()
        {
            // The currency is chosen by the next level's CostCoin: any positive coin cost means a
            // coin purchase, otherwise the gem cost is paid from Diamond. If the balance is short
            // nothing changes. For example, CostCoin 0 and CostGem 50 with Diamond 40 leaves the
            // level as it is.
            int level = LocalStore.GetLevel(mType);
            Config.PropLevelInfo nextLvInfo = Config.RoadPropConfig.GetLevelInfo(mType, level + 1);
            if (nextLvInfo.CostCoin > 0)
            {
                if (LocalStore.Coin >= nextLvInfo.CostCoin)
                {
                    LocalStore.Coin -= nextLvInfo.CostCoin;
                    int nextLevel = level + 1;
                    LocalStore.SetLevel(mType, nextLevel);

                    // Redraws here so the new level's markers and the following price show at
                    // once.
                    Update();
                    
                    TalkingDataFacade.ReportUpgrade(mType, nextLevel);
                }
            }
            else
            {
                if (LocalStore.Diamond >= nextLvInfo.CostGem)
                {
                    LocalStore.Diamond -= nextLvInfo.CostGem;
                    int nextLevel = level + 1;
                    LocalStore.SetLevel(mType, nextLevel);

                    Update();
                    
                    TalkingDataFacade.ReportUpgrade(mType, nextLevel);
                }
            }
        }

        private void Update()
        {
            int level = LocalStore.GetLevel(mType);
            Config.PropLevelInfo levelInfo = Config.RoadPropConfig.GetLevelInfo(mType, level);

            mTxtDesc.text = levelInfo.Desc;

            for (int i = 0; i < mLvGameObjects.Count; i++)
            {
                GameObject gLv = mLvGameObjects[i];
                // A marker is on when its numeric name is at most the level. At level 2, markers
                // named 1, 2 and 3 end up on, on and off.
                gLv.SetActive(int.Parse(gLv.name) <= level);
            }

            int maxLevel = Config.RoadPropConfig.GetMaxLevel(mType);
            // At or above the configured max level the upgrade button is hidden and no next level
            // is looked up.
            if (level >= maxLevel)
            {
                mBtnUpgrade.SetActive(false);
            }
            else
            {
                Config.PropLevelInfo nextLvInfo = Config.RoadPropConfig.GetLevelInfo(mType, level + 1);
                mCoinIcon.SetActive(nextLvInfo.CostCoin > 0);
                mGemIcon.SetActive(nextLvInfo.CostGem > 0);
                // Only one price is shown, and a positive coin cost takes precedence over the gem
                // cost.
                mTxtCost.text = nextLvInfo.CostCoin > 0 ? nextLvInfo.CostCoin.ToString() : nextLvInfo.CostGem.ToString();

                // The button is grayed unless both balances cover both costs. A zero cost is
                // always covered.
                if (LocalStore.Coin >= nextLvInfo.CostCoin && LocalStore.Diamond >= nextLvInfo.CostGem)
                {
                    Common.Utils.UnGrayImage(mBtnUpgrade.transform);
                }
                else
                {
                    Common.Utils.GrayImage(mBtnUpgrade.transform);
                }
            }
        }

        /// <summary>
        /// Removes the handlers added in the constructor; without this they stay registered and
        /// keep refreshing this row's objects.
        /// </summary>
        public void Dispose()
        {
            LocalStore.RemoveEventListener("coin_update", OnCoinUpdate);
            LocalStore.RemoveEventListener("diamond_update", OnDiamondUpdate);
        }
    }
}
