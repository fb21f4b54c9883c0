/*
 * Dialog listing the day's missions, one MissionItem per progress entry, refreshed whenever
 * MissionManager raises a mission state change. Init binds the items and the close button and
 * subscribes; Dispose unsubscribes and disposes the items, so the state event stops calling into a
 * closed panel.
 */
using Common.UI;
using UnityEngine.Events;

namespace Play.Mission
{
    public class MissionPanel : global::UI.UIBase
    {
        private MissionItem[] mItems;

        public MissionPanel() : base("ui/mission/missionpanel") { }

        #region 内部实现
        protected override void Init()
        {
            base.Init();
            MissionGroup group = MissionManager.Instance.Group;
            // Expects Group to hold at least three progresses and the prefab to have three item
            // slots; only the first three missions are shown.
            mItems = new MissionItem[]
            {
                new MissionItem(ResTransform.Find("Container/Item_1"), group.progresses[0]),
                new MissionItem(ResTransform.Find("Container/Item_2"), group.progresses[1]),
                new MissionItem(ResTransform.Find("Container/Item_3"), group.progresses[2])
            };
            ButtonClickTrigger.Get(ResTransform.Find("Container/BtnClose")).AddClickListener(OnClickClose);
            MissionManager.Instance.AddMissionStateUpdateListener(OnMissionStateUpdate);
        }

        private void OnMissionStateUpdate(int missionId)
        {
            // Every item refreshes regardless of which mission id changed.
            for (int i = 0; i < mItems.Length; i++)
            {
                mItems[i].Update();
            }
        }

        private void OnClickClose()
        {
            Close();
        }
        #endregion

        #region 公共接口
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
            MissionManager.Instance.RemoveMissionStateUpdateListener(OnMissionStateUpdate);
            for (int i = 0; i < mItems.Length; i++)
            {
                mItems[i].Dispose();
            }
            mItems = null;
            base.Dispose();
        }
        #endregion
    }
}
