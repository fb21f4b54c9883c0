/*
 * Static wrapper over the TalkingData analytics SDK. Init starts it, and the Report methods turn
 * game actions into named events with small parameter maps. The remaining methods forward
 * currency, item and mission records unchanged. Every custom event goes through ReportEvent to
 * TalkingDataGA.OnEvent.
 */
using System.Collections.Generic;
using Audio;

namespace Play
{
    public class TalkingDataFacade
    {
        /// <summary>
        /// Action ids that the Report methods below pass to TalkingDataGA.OnEvent.
        /// </summary>
        private const string ACTION_START_GAME = "StartGame";

        private const string ACTION_DIAMOND_REVIVE = "DiamondRevive";

        private const string ACTION_AD_REVIVE = "ADRevive";

        private const string ACTION_FINISH_GAME = "FinishGame";

        private const string ACTION_AD_GET_COIN = "ADGetCoin";

        private const string ACTION_PURCHASE_COIN_START = "PurchaseCoinStart";

        private const string ACTION_PURCHASE_COIN_FAIL = "PurchaseCoinFail";

        private const string ACTION_PURCHASE_COIN_SUCCESS = "PurchaseCoinSuccess";

        private const string ACTION_PURCHASE_DIAMOND_START = "PurchaseDiamondStart";

        private const string ACTION_PURCHASE_DIAMOND_FAIL = "PurchaseDiamondFail";

        private const string ACTION_PURCHASE_DIAMOND_SUCCESS = "PurchaseDiamondSuccess";

        private const string ACTION_PURCHASE_BALL = "PurchaseBall";

        private const string ACTION_UPGRADE = "Upgrade";

        private const string ACTION_CLICK_SHARE = "ClickShare";

        private const string ACTION_CLICK_COMMENT = "ClickComment";

        private const string ACTION_CLICK_RANK = "ClickRank";

        /// <summary>
        /// Public reason strings that callers pass to OnReward to label where virtual currency came
        /// from.
        /// </summary>
        public const string REWARD_REASON_FINISH_GAME_COIN = "FinishGame_Coin";

        public const string REWARD_REASON_FINISH_GAME_DIAMOND = "FinishGame_Diamond";

        public const string REWARD_REASON_AD = "AdReward";

        public const string REWARD_REASON_MISSION_COIN = "Mission_Coin";

        public const string REWARD_REASON_MISSION_DIAMOND = "Mission_Diamond";

        /// <summary>
        /// Starts the SDK on the "android" channel and registers an anonymous account keyed by the
        /// id from TalkingDataGA.GetDeviceId.
        /// </summary>
        public static void Init()
        {
            string appId = "YOUR_TALKINGDATA_APP_ID";
            string channelId = "android";
            TalkingDataGA.OnStart(appId, channelId);
            TDGAAccount account = TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
            account.SetAccountType(AccountType.ANONYMOUS);
        }

        public static void ReportStartGame()
        {
            // Events with no extra data pass null as the parameter map.
            ReportEvent(ACTION_START_GAME, null);
        }

        public static void ReportDiamondRevive(int times)
        {
            // Sends one key, Times, holding the count the caller gives.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Times", times);
            ReportEvent(ACTION_DIAMOND_REVIVE, param);
        }

        public static void ReportADRevive(int times)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Times", times);
            ReportEvent(ACTION_AD_REVIVE, param);
        }

        public static void ReportFinishGame(int score, int coin, int diamond, int reviveTimes)
        {
            // Adds four distinct keys; each is added once, since Dictionary.Add throws on a
            // repeated key.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Score", score);
            param.Add("Coin", coin);
            param.Add("Diamond", diamond);
            param.Add("ReviveTimes", reviveTimes);
            ReportEvent(ACTION_FINISH_GAME, param);
        }

        public static void ReportADGetCoin()
        {
            ReportEvent(ACTION_AD_GET_COIN, null);
        }

        public static void ReportPurchaseCoinStart()
        {
            ReportEvent(ACTION_PURCHASE_COIN_START, null);
        }

        public static void ReportPurchaseCoinFail(string reason)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The failure reason string is forwarded unchanged under the key Reason.
            param.Add("Reason", reason);
            ReportEvent(ACTION_PURCHASE_COIN_FAIL, param);
        }

        public static void ReportPurchaseCoinSuccess()
        {
            ReportEvent(ACTION_PURCHASE_COIN_SUCCESS, null);
        }

        public static void ReportPurchaseDiamondStart()
        {
            ReportEvent(ACTION_PURCHASE_DIAMOND_START, null);
        }

        public static void ReportPurchaseDiamondFail(string reason)
        {
            // Same shape as the coin failure event, differing only in the action id.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("Reason", reason);
            ReportEvent(ACTION_PURCHASE_DIAMOND_FAIL, param);
        }

        public static void ReportPurchaseDiamondSuccess()
        {
            ReportEvent(ACTION_PURCHASE_DIAMOND_SUCCESS, null);
        }

        public static void ReportPurchaseBall(int ballId)
        {
            Dictionary<string, object> param = new Dictionary<string, object>();
            // The ball id is sent as an int under BallId.
            param.Add("BallId", ballId);
            ReportEvent(ACTION_PURCHASE_BALL, param);
        }

        public static void ReportUpgrade(int propType, int level)
        {
            // Sends the prop type id and the new level as two separate int values.
            Dictionary<string, object> param = new Dictionary<string, object>();
            param.Add("PropType", propType);
            param.Add("Level", level);
            ReportEvent(ACTION_UPGRADE, param);
        }

        public static void ReportClickShare()
        {
            ReportEvent(ACTION_CLICK_SHARE, null);
        }

        public static void ReportClickComment()
        {
            ReportEvent(ACTION_CLICK_COMMENT, null);
        }

        public static void ReportClickRank()
        {
            ReportEvent(ACTION_CLICK_RANK, null);
        }

        /// <summary>
        /// Public entry for any action id; every Report method above funnels through it.
        /// </summary>
        public static void ReportEvent(string actionId, Dictionary<string, object> param)
        {
            TalkingDataGA.OnEvent(actionId, param);
        }

        public static void OnReward(double amount, string reason)
        {
            // Records a virtual currency grant with a double amount; the REWARD_REASON constants
            // supply reason strings for it.
            TDGAVirtualCurrency.OnReward(amount, reason);
        }

        public static void OnPurchase(string item, int itemNumber, double price)
        {
            // Records an item bought: its name, how many, and the price as a double.
            TDGAItem.OnPurchase(item, itemNumber, price);
        }

        public static void OnUse(string item, int itemNum)
        {
            // Records items consumed, by name and count.
            TDGAItem.OnUse(item, itemNum);
        }

        public static void OnMissionBegin(string missionId)
        {
            // Each mission call forwards the mission id unchanged; only the failure call also
            // carries a reason.
            TDGAMission.OnBegin(missionId);
        }

        public static void OnMissionCompleted(string missionId)
        {
            TDGAMission.OnCompleted(missionId);
        }

        public static void OnMissionFailed(string missionId, string reason)
        {
            TDGAMission.OnFailed(missionId, reason);
        }
    }
}
