/*
 * Shows a non-modal toast with a mission's description, animates it, and then tells listeners it
 * has finished so the owner can close it. Init fills the text from the mission config and builds a
 * DOTween sequence: slide the container 20 units down over 0.5 s, hold 2 s, fade the CanvasGroup
 * to zero over 0.5 s, then fire the completion event, about 3 s in all. Show and Close only add
 * the panel to, and remove it from, the top UI layer.
 */
using UnityEngine;
using DG.Tweening;
using Play.Config;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Play.Mission
{
    /// <summary>
    /// 任务完成提示
    /// </summary>
    public class MissionCompletedTipsPanel : global::UI.UIBase
    {
        private int mMissionId;
        private UnityEvent mEvent = new UnityEvent();

        public MissionCompletedTipsPanel(int missionId) : base("ui/mission/missioncompletedtips")
        {
            mMissionId = missionId;
            IsModal = false;
            IsClearable = false;
        }

        #region 内部实现
        protected override void Init()
        {
            base.Init();
            RectTransform contTrans = ResTransform.Find("Container") as RectTransform;
            CanvasGroup canvasGroup = contTrans.GetComponent<CanvasGroup>();
            var info = MissionConfig.GetMissionInfo(mMissionId);
            Text txtDesc = contTrans.Find("TxtDesc").GetComponent<Text>();
            txtDesc.text = info.Desc;

            Sequence sequence = DOTween.Sequence();
            sequence.Append(contTrans.DOAnchorPos(contTrans.anchoredPosition + Vector2.down * 20f, 0.5f));
            sequence.AppendInterval(2f);
            sequence.Append(canvasGroup.DOFade(0f, 0.5f));
            // The callback runs after the fade, so listeners are told only once the panel is
            // already invisible.
            sequence.AppendCallback(OnCompleted);
        }

        private void OnCompleted()
        {
            mEvent.Invoke();
        }
        #endregion

        #region 公共接口
        public void AddCompletedListener(UnityAction action)
        {
            mEvent.AddListener(action);
        }

        public void RemoveCompletedListener(UnityAction action)
        {
            mEvent.RemoveListener(action);
        }

        public void Show()
        {
            global::UI.UIManager.Instance.AddUI(this, global::UI.UILayer.Top);
        }

        public void Close()
        {
            global::UI.UIManager.Instance.RemoveUI(this, true);
        }
        #endregion
    }
}
