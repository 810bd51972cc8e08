// Stand-in for DOTween (not its code): the one tween the game uses, applied at once with no animation.
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOMoveY(this Transform target, float endValue, float duration)
        {
            var p = target.localPosition;
            target.localPosition = new Vector3(p.x, endValue, p.z);
        }
    }
}
