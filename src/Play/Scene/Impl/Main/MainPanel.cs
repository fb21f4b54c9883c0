/*
 * Main menu panel: Init looks up child nodes under the loaded "ui/mainpanel" resource and wires
 * each button to a handler that loads a scene, opens another panel, or reports a click. It also
 * subscribes to mission state changes so that a red-point marker tracks whether any mission bonus
 * is available. The subscription made in Init is removed in Dispose, so the two must stay paired.
 */
using UnityEngine;
using Common.UI;
using UI;

namespace Play.Scene.Impl.Main
{
    public class MainPanel : UIBase
    {
        private GameObject mRedPoint;

        public MainPanel()
            : base("ui/mainpanel")
        {
            IsModal = false;
        }

        protected override void Init()
        {
            base.Init();
            // Cached here because UpdateRedPoint toggles it, both at the end of Init and on every
            // mission update; the subscription below is made after this lookup, so an update
            // cannot arrive first.
            mRedPoint = ResTransform.Find("RedPoint").gameObject;
            UIClickTrigger.Get(ResTransform.Find("TxtStart")).AddClickListener(OnClickStart);
            ButtonClickTrigger.Get(ResTransform.Find("BtnSetting")).AddClickListener(OnClickSetting);
            ButtonClickTrigger.Get(ResTransform.Find("BtnProp")).AddClickListener(OnClickProp);
            ButtonClickTrigger.Get(ResTransform.Find("BtnRank")).AddClickListener(OnClickRank);
            ButtonClickTrigger.Get(ResTransform.Find("BtnComment")).AddClickListener(OnClickComment);
            ButtonClickTrigger.Get(ResTransform.Find("BtnBall")).AddClickListener(OnClickBall);
            ButtonClickTrigger.Get(ResTransform.Find("BtnMission")).AddClickListener(OnClickMission);
            // Must be undone in Dispose; otherwise the manager would keep holding and calling this
            // handler after the panel is gone.
            Mission.MissionManager.Instance.AddMissionStateUpdateListener(OnMissionStateUpdate);
            // Sets the initial marker state, since a mission update may not arrive before the
            // panel is first seen.
            UpdateRedPoint();
        }

        private void OnClickStart()
        {
            SceneLoader.Instance.LoadScene(SceneNames.Battle);
        }

        private void OnClickSetting()
        {
            new UI.SettingPanel().Show();
        }

        private void OnClickProp()
        {
            new UI.UpgradePanel().Show();
        }

        /// <summary>
        /// Only reports the click; no panel or scene is opened here.
        /// </summary>
        private void OnClickRank()
        {
            TalkingDataFacade.ReportClickRank();
        }

        private void OnClickComment()
        {
            TalkingDataFacade.ReportClickComment();
            GameUtils.LinkToComment();
        }

        private void OnClickBall()
        {
            SceneLoader.Instance.LoadScene(SceneNames.BALL);
        }

        private void OnClickMission()
        {
            Mission.MissionManager.Instance.ShowMissionPanel();
        }

        /// <summary>
        /// The mission id is ignored; the marker is recomputed from the manager's overall bonus
        /// state.
        /// </summary>
        private void OnMissionStateUpdate(int missionId)
        {
            UpdateRedPoint();
        }

        private void UpdateRedPoint()
        {
            mRedPoint.SetActive(Mission.MissionManager.Instance.HasBonus());
        }

        public void Show()
        {
            UIManager.Instance.AddUI(this, UILayer.Base);
        }

        public void Close()
        {
            UIManager.Instance.RemoveUI(this);
        }

        public override void Dispose()
        {
            Mission.MissionManager.Instance.RemoveMissionStateUpdateListener(OnMissionStateUpdate);
            base.Dispose();
        }
    }
}
