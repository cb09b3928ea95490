// Stand-ins for extension helpers the game calls: rectTransform() on a component, and GoKit's Transform.scaleTo,
// a linear scale tween run each frame (scaled time) until it reaches the target.
using System.Collections.Generic;
using UnityEngine;

public static class RectTransformExtensions
{
    public static RectTransform rectTransform(this Component component) => component.GetComponent<RectTransform>();
}

public static class GoKitTweenExtensions
{
    class ScaleTween
    {
        public Transform target;
        public Vector3 from, to;
        public float duration, elapsed;
    }

    static readonly List<ScaleTween> _tweens = new List<ScaleTween>();

    static GoKitTweenExtensions()
    {
        EngineHost.AfterUpdate += dt =>
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (tween.target == null) { _tweens.Remove(tween); continue; }
                tween.elapsed += dt;
                var k = tween.duration > 0f ? Mathf.Clamp01(tween.elapsed / tween.duration) : 1f;
                tween.target.localScale = Vector3.LerpUnclamped(tween.from, tween.to, k);
                if (k >= 1f) _tweens.Remove(tween);
            }
        };
        EngineHost.OnReset += () => _tweens.Clear();
    }

    public static void scaleTo(this Transform self, float duration, Vector3 endValue)
    {
        _tweens.RemoveAll(t => t.target == self);
        _tweens.Add(new ScaleTween { target = self, from = self.localScale, to = endValue, duration = duration });
    }
}
