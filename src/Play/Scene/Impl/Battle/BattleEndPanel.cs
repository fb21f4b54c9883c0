/*
 * Shows the end-of-run results and spins a display ball in front of the main camera every frame
 * until disposed. The score, best score and coin texts and the record badge are filled from the
 * constructor's values and the local store. Init sets up the ball before the UI and then registers
 * OnUpdate with the per-frame manager. Dispose unregisters it before disposing the ball, because
 * OnUpdate dereferences mBall. The buttons lead to scene loading, the upgrade panel, analytics
 * reports or the share flow, while Restart only raises mEvent and leaves the restart to listeners
 * added through AddRestartListener.
 */
using Common.Manager;
using Common.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Play.Scene.Impl.Battle
{
    public class BattleEndPanel : Play.UI.TopbarUIBase
    {
        private int mScore;
        private bool mNewRecord;
        private int mCoin;

        /// <summary>
        /// Raised by the Restart button; the panel holds no restart logic itself, so with no
        /// listener added the button does nothing.
        /// </summary>
        private UnityEvent mEvent = new UnityEvent();

        private BattleBall mBall;

        public BattleEndPanel(int score, bool newRecord,int coin) : base("ui/battleendpanel")
        {
            mScore = score;
            mNewRecord = newRecord;
            mCoin = coin;
        }

        protected override void Init()
        {
            base.Init();
            InitBg();
            InitUI();
            
            EnterFrameManager.Instance.AddListener(OnUpdate);
        }
        
        private void InitBg()
        {
            // The ball created next is parented to the camera, so it follows this position; its
            // local offset below puts it 2 units ahead of the camera and slightly below it.
            Camera.main.transform.position = new Vector3(10000, 10000, 10000);
			mBall = new BattleBall(LocalStore.BallId, true);
            mBall.ResTransform.SetParent(Camera.main.transform, false);
            mBall.ResTransform.localPosition = new Vector3(0f, -0.25f, 2f);
        }

        private void InitUI()
        {
            GameObject imgRecord = ResContent.Find("ImgRecord").gameObject;
            imgRecord.SetActive(mNewRecord);

            Text txtScore = ResContent.Find("ScoreContainer/TxtScore").GetComponent<Text>();
            txtScore.text = mScore.ToString();
            Text txtBestScore = ResContent.Find("ScoreContainer/TxtBestScore").GetComponent<Text>();
            txtBestScore.text = LocalStore.BestScore.ToString();

            Text txtCoin = ResContent.Find("CoinContainer/TxtCoin").GetComponent<Text>();
            txtCoin.text = mCoin.ToString();

            ButtonClickTrigger.Get(ResContent.Find("BtnHome")).AddClickListener(OnClickHome);
            ButtonClickTrigger.Get(ResContent.Find("BtnProp")).AddClickListener(OnClickProp);
            ButtonClickTrigger.Get(ResContent.Find("BtnRank")).AddClickListener(OnClickRank);
            ButtonClickTrigger.Get(ResContent.Find("BtnComment")).AddClickListener(OnClickComment);
            ButtonClickTrigger.Get(ResContent.Find("BtnShare")).AddClickListener(OnClickShare);
            ButtonClickTrigger.Get(ResContent.Find("BtnRestart")).AddClickListener(OnClickRestart);
        }

        private void OnUpdate(){
            // Passes 10 per second scaled by frame time, about 0.17 per frame at 60 fps (deltaTime
            // near 0.0167).
            mBall.OnMove(10f * Time.deltaTime);
        }

        private void OnClickHome()
        {
            SceneLoader.Instance.LoadScene(SceneNames.Main);
        }

        private void OnClickProp()
        {
            new Play.UI.UpgradePanel().Show();
        }

        private void OnClickRank()
        {
            TalkingDataFacade.ReportClickRank();
        }

        private void OnClickComment()
        {
            TalkingDataFacade.ReportClickComment();
            GameUtils.LinkToComment();
        }

        private void OnClickShare()
        {
            TalkingDataFacade.ReportClickShare();

            // The snapshot is taken from the main camera's object, and sharing starts only inside
            // the callback once a saved path exists; the texture argument is not used.
            Share.TakeSnapshotBehaviour.Get(Camera.main.gameObject).TakeAndSaveSnapshot((string path, Texture2D texture) => {
                Share.NativeShare.ShareImage("Share", path);
            });
        }

        private void OnClickRestart()
        {
            mEvent.Invoke();
        }

        public void AddRestartListener(UnityAction action)
        {
            mEvent.AddListener(action);
        }

        public void RemoveRestartListener(UnityAction action)
        {
            mEvent.RemoveListener(action);
        }
        
        public void Show()
        {
            global::UI.UIManager.Instance.AddUI(this, global::UI.UILayer.Dialog);
        }

        public void Close()
        {
            global::UI.UIManager.Instance.RemoveUI(this, true);
        }

        public override void Dispose()
        {
            EnterFrameManager.Instance.RemoveListener(OnUpdate);
            
            // The ball is disposed only after the frame listener is removed, so OnUpdate cannot
            // run against a null mBall.
            mBall.Dispose();
            mBall = null;
            // A null target texture makes the main camera render to the screen again.
            Camera.main.targetTexture = null;

            base.Dispose();
        }
    }
}
