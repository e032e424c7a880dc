// Stand-in for DOTween's transform shortcuts (DG.Tweening.ShortcutExtensions).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => target.position, v => target.position = v, from => endValue);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () => target.localScale, v => target.localScale = v, from => endValue);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () => target.localPosition, v => target.localPosition = v,
                from => new Vector3(from.x, endValue, from.z));
        }
    }
}
