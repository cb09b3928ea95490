// Stand-in for DOTween's entry points (DG.Tweening): DOTween.To, the settings and control extensions of a tween,
// and the Transform/Component shortcuts (DOMove, DORotate, DOScale, DOPunchScale, DOPath, DOJump, DOKill...).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            new ValueTweener<float>(null, getter, setter, endValue, duration, Ops.Float);
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) =>
            new ValueTweener<Vector3>(null, getter, setter, endValue, duration, Ops.Vec3);
    }

    public static partial class TweenSettingsExtensions
    {
        static bool Open(Tween t) => t != null && t.active && !t.locked;

        public static T SetAutoKill<T>(this T t) where T : Tween => t.SetAutoKill(true);
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion) where T : Tween
        {
            if (Open(t)) t.autoKill = autoKillOnCompletion;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!Open(t)) return t;
            t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t == null || !t.active) return t;
            t.easeType = ease;
            t.customEase = null;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!Open(t)) return t;
            t.delay = delay;
            t.delayComplete = delay <= 0f;
            return t;
        }

        /// <summary>The duration given at creation becomes a speed in units per second (no effect on a Sequence).</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween => t.SetSpeedBased(true);
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased) where T : Tween
        {
            if (Open(t) && !(t is Sequence)) t.isSpeedBased = isSpeedBased;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            if (Open(t)) t.isRelative = isRelative;
            return t;
        }

        /// <summary>
        /// The updateType argument is ignored in this stub, unlike DOTween, which also moves the
        /// tween to that update loop (Normal, Late, Fixed or Manual). Only isIndependentUpdate is
        /// kept, so the tween can still run regardless of Time.timeScale.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween
        {
            if (t != null && t.active) t.isIndependentUpdate = isIndependentUpdate;
            return t;
        }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onStart = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null && t.active) t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (complete) t.CompleteNow();
            if (t.active) t.KillNow();
        }

        public static bool IsPlaying(this Tween t) => t != null && t.active && t.isPlaying;

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active) t.isPlaying = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active && !t.isComplete) t.isPlaying = true;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Value<T>(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, ValueOps<T> ops, bool snapping = false) =>
            new ValueTweener<T>(target, getter, setter, endValue, duration, ops) { snapping = snapping };

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Value(target, () => target.position, v => target.position = v, endValue, duration, Ops.Vec3, snapping);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            Value(target, () => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration, Ops.Float, snapping);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            Value(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration, Ops.Float, snapping);

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            Value(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Ops.Vec3, snapping);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Value(target, () => target.localScale, v => target.localScale = v, endValue, duration, Ops.Vec3);

        /// <summary>Fast: the shortest way to the end angles; FastBeyond360: the angles as given, past 360 too;
        /// LocalAxisAdd: endValue is added on the target's own axes.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                var start = Quaternion.identity;
                return new ValueTweener<Vector3>(target, () => Vector3.zero, v => target.rotation = start * Quaternion.Euler(v), endValue, duration, Ops.Euler)
                    { beforeStartup = () => start = target.rotation };
            }
            var tween = new ValueTweener<Vector3>(target, () => target.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, Ops.Euler);
            if (mode == RotateMode.Fast)
                tween.adjustEnd = (from, to) => new Vector3(from.x + Mathf.DeltaAngle(from.x, to.x), from.y + Mathf.DeltaAngle(from.y, to.y), from.z + Mathf.DeltaAngle(from.z, to.z));
            return tween;
        }

        public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration) =>
            Value(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, Ops.Rotation);

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f) =>
            new PunchTweener(target, () => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity);

        /// <summary>Moves from the current position through the waypoints; the path mode only matters for a look-ahead, which is not used.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
            PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null) =>
            new PathTweener(target, path, duration, pathType, resolution);

        /// <summary>Moves to endValue in a straight line while going up by jumpPower and back down numJumps times.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            if (numJumps < 1) numJumps = 1;
            var start = Vector3.zero;
            return new Sequence(target, duration, () => start = target.position, t =>
            {
                var p = Ops.Vec3.lerp(start, endValue, t);
                if (t > 0f && t < 1f)
                {
                    var u = t * numJumps % 1f;
                    p.y += jumpPower * (u < 0.5f ? 1f - (1f - 2f * u) * (1f - 2f * u) : 1f - (2f * u - 1f) * (2f * u - 1f));
                }
                target.position = snapping ? Ops.Vec3.snap(p) : p;
            });
        }

        public static int DOKill(this Component target, bool complete = false) => TweenManager.ForTarget(target, t => t.Kill(complete));
        public static int DORestart(this Component target, bool includeDelay = true) => TweenManager.ForTarget(target, t => t.RestartNow(includeDelay));
        public static int DOPause(this Component target) => TweenManager.ForTarget(target, t => t.Pause());
        public static int DOPlay(this Component target) => TweenManager.ForTarget(target, t => t.Play());
    }
}
