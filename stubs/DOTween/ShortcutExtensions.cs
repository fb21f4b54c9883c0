// Stand-in for the DOTween library's shortcut extension methods (no DOTween package here): the DO* calls the game makes
// on Unity components.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Every shortcut here moves its value linearly over the duration, whereas real DOTween applies
    /// its default OutQuad ease unless another ease is set.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector2 from = target.anchoredPosition;
                return t => target.anchoredPosition = from + (endValue - from) * t;
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.alpha;
                return t => target.alpha = from + (endValue - from) * t;
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t => target.localScale = Vector3.Lerp(from, endValue, t);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Vector3 from = target.position;
                return t => target.position = Vector3.Lerp(from, endValue, t);
            });
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                Quaternion from = target.rotation;
                return t => target.rotation = Quaternion.Slerp(from, endValue, t);
            });
        }

        // 停止以 target 为目标的 tween（序列中的除外）；complete 为 true 时先让它们走到终点并调用回调
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTweenComponent.KillTarget(target, complete);
        }
    }
}
