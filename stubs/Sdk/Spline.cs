// Stand-in for the Spline path helper: moves along a Catmull-Rom curve through the path points, advancing the
// path position t (0..1 of the curve's length) by speed world units per second.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum EasingType { Linear }

public static class Spline
{
    const int SamplesPerSegment = 16;

    /// <summary>Advances t by speed * deltaTime along the curve and returns pos moved toward the curve's point at t,
    /// closing smoothness (per second) of the gap each frame; a large smoothness snaps onto the curve.</summary>
    public static Vector3 MoveOnPath(Transform[] path, Vector3 pos, ref float t, float speed, float smoothness, EasingType ease)
    {
        var points = path == null ? new Vector3[0] : path.Where(p => p != null).Select(p => p.position).ToArray();
        if (points.Length == 0) return pos;
        var samples = Sample(points);
        var lengths = new float[samples.Count];
        for (var i = 1; i < samples.Count; i++) lengths[i] = lengths[i - 1] + Vector3.Distance(samples[i - 1], samples[i]);
        var total = lengths[lengths.Length - 1];
        t = total > 0f ? Mathf.Clamp01(t + speed * Time.deltaTime / total) : 1f;
        var target = PointAt(samples, lengths, Ease(t, ease) * total);
        return Vector3.Lerp(pos, target, smoothness * Time.deltaTime);
    }

    static float Ease(float t, EasingType ease) => t;

    static List<Vector3> Sample(Vector3[] p)
    {
        var samples = new List<Vector3>();
        var last = p.Length - 1;
        for (var i = 0; i < last; i++)
        {
            var p0 = p[Mathf.Max(i - 1, 0)];
            var p1 = p[i];
            var p2 = p[i + 1];
            var p3 = p[Mathf.Min(i + 2, last)];
            for (var k = 0; k < SamplesPerSegment; k++) samples.Add(CatmullRom(p0, p1, p2, p3, (float)k / SamplesPerSegment));
        }
        samples.Add(p[last]);
        return samples;
    }

    static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
    {
        var u2 = u * u;
        var u3 = u2 * u;
        return 0.5f * (2f * p1 + (p2 - p0) * u + (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2 + (3f * p1 - p0 - 3f * p2 + p3) * u3);
    }

    static Vector3 PointAt(List<Vector3> samples, float[] lengths, float distance)
    {
        for (var i = 1; i < samples.Count; i++)
        {
            if (lengths[i] < distance) continue;
            var span = lengths[i] - lengths[i - 1];
            return span > 0f ? Vector3.Lerp(samples[i - 1], samples[i], (distance - lengths[i - 1]) / span) : samples[i];
        }
        return samples[samples.Count - 1];
    }
}
