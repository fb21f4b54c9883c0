/*
 * Shows a short message that floats up, fades and then removes itself. Init builds a DOTween
 * sequence whose final callback closes the panel, and Dispose kills the sequence if the panel goes
 * away before it finishes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Play.System
{
    public class TipsPanel : UIBase
    {
        private string mTips;
        private Sequence mSequence;

        public TipsPanel(string tips) : base("ui/system/tipspanel")
        {
            mTips = tips;
        }

        protected override void Init()
        {
            base.Init();

            Text txtTips = ResTransform.Find("Container/TxtTips").GetComponent<Text>();
            txtTips.text = mTips;

            RectTransform rtContainer = ResTransform.Find("Container") as RectTransform;
            CanvasGroup canvasGroup = rtContainer.GetComponent<CanvasGroup>();

            // Timeline: rise 100 units over 0.5 s, hold for 0.5 s, fade to alpha 0 over 0.5 s,
            // then close, about 1.5 s in total.
            mSequence = DOTween.Sequence();
            mSequence.Append(rtContainer.DOAnchorPos(rtContainer.anchoredPosition + Vector2.up * 100.0f, 0.5f));
            mSequence.AppendInterval(0.5f);
            mSequence.Append(canvasGroup.DOFade(0.0f, 0.5f));

            mSequence.AppendCallback(OnCompleted);
        }

        private void OnCompleted()
        {
            // Cleared first so that a Dispose reached after completion has nothing to kill.
            mSequence = null;
            
            Close();
        }

        public void Show()
        {
            UIManager.Instance.AddUI(this, UILayer.Top);
        }

        public void Close()
        {
            UIManager.Instance.RemoveUI(this);
        }

        public override void Dispose()
        {
            if (mSequence != null)
            {
                mSequence.Kill();
                mSequence = null;
            }
            
            base.Dispose();
        }
    }
}
