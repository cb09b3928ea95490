// Stand-in for DOTween's core (DG.Tweening): Tween, Tweener, Sequence, callbacks, loop/rotate/path/update kinds,
// and the manager that runs every live tween after Update on the stand-in's frame time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// Unlike DOTween's RotateMode, this one has no WorldAxisAdd; the value 2 is skipped and
    /// LocalAxisAdd keeps 3.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd = 3 }
    public enum PathType { Linear, CatmullRom }
    /// <summary>
    /// DOTween's PathMode also has TopDown2D, with the value 2, which this stub leaves out.
    /// </summary>
    public enum PathMode { Ignore, Full3D, Sidescroller2D = 3 }
    /// <summary>
    /// DOTween also offers Late, Fixed and Manual update types; here every tween runs on the one
    /// Normal pass after Update.
    /// </summary>
    public enum UpdateType { Normal }

    /// <summary>
    /// In DOTween, callback fields such as onComplete are public, and Tween also has onUpdate and
    /// id; this stub keeps its settings internal and has no update callback or id.
    /// </summary>
    public abstract class Tween
    {
        const double Epsilon = 1e-6;

        public float timeScale = 1f;
        internal object target;
        internal float duration, delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal Func<float, float> customEase;
        internal bool isSpeedBased, isRelative, isIndependentUpdate, autoKill = true;
        internal TweenCallback onStart, onComplete;
        internal bool active = true, isPlaying = true, isComplete, locked, startedUp, playedOnce, delayComplete;
        internal double elapsedDelay, position;
        internal int completedLoops;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenManager.Add(this);
        }

        /// <summary>Reads the start values (once, when the tween first plays); speed-based tweens turn speed into duration here.</summary>
        internal abstract void Startup();
        /// <summary>Sets the target to the eased fraction of the given loop (loop counts only for incremental loops).</summary>
        internal abstract void Apply(int loop, float eased);

        internal float SpeedToDuration(float distance) => distance <= 0f ? 0f : duration > 0f ? distance / duration : float.PositiveInfinity;

        internal void Advance(float dt)
        {
            locked = true;
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay - Epsilon) return;
                dt = (float)Math.Max(0.0, elapsedDelay - delay);
                delayComplete = true;
            }
            if (!startedUp)
            {
                startedUp = true;
                if (!Safely(Startup)) return;
            }
            if (!playedOnce)
            {
                playedOnce = true;
                Fire(onStart);
                if (!active || !isPlaying) return;
            }
            position += dt;
            if (duration <= 0f)
            {
                if (loops < 0) Render(0, 0f);
                else Finish();
                return;
            }
            while (position >= duration - Epsilon)
            {
                if (loops >= 0 && completedLoops + 1 >= loops) { Finish(); return; }
                position = Math.Max(0.0, position - duration);
                completedLoops++;
            }
            Render(completedLoops, position);
        }

        void Render(int loop, double pos)
        {
            var backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            var t = duration > 0f ? (float)((backwards ? duration - pos : pos) / duration) : 1f;
            var eased = customEase != null ? customEase(t) : EaseCurves.Evaluate(easeType, t);
            var incremental = loopType == LoopType.Incremental ? loop : 0;
            Safely(() => Apply(incremental, eased));
        }

        /// <summary>Runs a step that touches the target; an error there kills the tween quietly (DOTween's safe mode).</summary>
        bool Safely(Action step)
        {
            try { step(); return true; }
            catch (Exception) { KillNow(); return false; }
        }

        void Finish()
        {
            var last = loops < 0 ? completedLoops : loops - 1;
            completedLoops = last;
            position = duration;
            Render(last, duration);
            if (!active) return;
            completedLoops = last + 1;
            isComplete = true;
            isPlaying = false;
            Fire(onComplete);
            if (autoKill && isComplete) KillNow();
        }

        internal void CompleteNow()
        {
            if (!active || isComplete) return;
            if (!startedUp) { startedUp = true; if (!Safely(Startup)) return; }
            Finish();
        }

        internal void RestartNow(bool includeDelay)
        {
            if (!active) return;
            position = 0f;
            completedLoops = 0;
            isComplete = false;
            elapsedDelay = 0f;
            delayComplete = !includeDelay || delay <= 0f;
            isPlaying = true;
            if (startedUp) Render(0, 0f);
        }

        internal void KillNow()
        {
            active = false;
            isPlaying = false;
            TweenManager.Remove(this);
        }

        static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    /// <summary>
    /// DOTween's Tweener also has ChangeStartValue, ChangeEndValue and ChangeValues; this stub adds
    /// nothing to Tween.
    /// </summary>
    public abstract class Tweener : Tween
    {
        internal Tweener(object target, float duration) : base(target, duration) { }
    }

    public sealed class Sequence : Tween
    {
        readonly Action _startup;
        readonly Action<float> _apply;

        internal Sequence(object target, float duration, Action startup, Action<float> apply) : base(target, duration)
        {
            _startup = startup;
            _apply = apply;
            easeType = Ease.Linear;
        }

        internal override void Startup() => _startup();
        internal override void Apply(int loop, float eased) => _apply(eased);
    }

    internal static class TweenManager
    {
        static readonly List<Tween> _tweens = new List<Tween>();

        static TweenManager()
        {
            EngineHost.AfterUpdate += Update;
            EngineHost.OnReset += Clear;
        }

        internal static void Add(Tween t) => _tweens.Add(t);
        internal static void Remove(Tween t) => _tweens.Remove(t);

        static void Update(float dt)
        {
            if (_tweens.Count == 0) return;
            foreach (var t in _tweens.ToArray())
            {
                if (!t.active || !t.isPlaying) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.KillNow(); continue; }
                t.Advance((t.isIndependentUpdate ? Time.unscaledDeltaTime : dt) * t.timeScale);
            }
        }

        static void Clear()
        {
            foreach (var t in _tweens.ToArray()) { t.active = false; t.isPlaying = false; }
            _tweens.Clear();
        }

        internal static int ForTarget(object target, Action<Tween> action)
        {
            var count = 0;
            foreach (var t in _tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) { action(t); count++; }
            return count;
        }
    }
}
