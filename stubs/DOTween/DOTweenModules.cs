// Stand-in for DOTween's parts that use other engine areas (DG.Tweening): an AnimationCurve as the ease,
// and Rigidbody2D.DOMove (DOTween's Physics2D module), which moves the body with MovePosition.
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTweenModulePhysics2D
    {
        public static Tweener DOMove(this Rigidbody2D target, Vector2 endValue, float duration, bool snapping = false) =>
            new ValueTweener<Vector2>(target, () => target.position, target.MovePosition, endValue, duration, Ops.Vec2) { snapping = snapping };
    }

    public static partial class TweenSettingsExtensions
    {
        /// <summary>The curve gives the value's fraction for the elapsed fraction 0..1.</summary>
        public static T SetEase<T>(this T t, AnimationCurve animCurve) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.customEase = animCurve == null ? (System.Func<float, float>)null : animCurve.Evaluate;
            return t;
        }
    }
}
