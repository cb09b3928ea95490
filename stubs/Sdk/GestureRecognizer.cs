// Stand-in for the gesture recognizer asset: while enabled, GestureBehaviour records the stroke drawn and, when
// it ends, scores it against the named templates the scene gave it (resampled, normalised, mean point distance)
// and raises OnRecognition with the best match.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class GestureRecognizer
{
    public struct Result
    {
        public Result(string name, float score)
        {
            Name = name;
            Score = score;
        }

        public string Name { get; }
        public float Score { get; }
    }

    const int Samples = 32;
    static readonly float HalfDiagonal = 0.5f * Mathf.Sqrt(2f);

    internal static float Score(IList<Vector2> stroke, IList<Vector2> template)
    {
        var a = Normalise(Resample(stroke));
        var b = Normalise(Resample(template));
        float forward = 0f, backward = 0f;
        for (var i = 0; i < Samples; i++)
        {
            forward += Vector2.Distance(a[i], b[i]);
            backward += Vector2.Distance(a[Samples - 1 - i], b[i]);
        }
        return Mathf.Clamp01(1f - Mathf.Min(forward, backward) / Samples / HalfDiagonal);
    }

    internal static float Length(IList<Vector2> points)
    {
        var length = 0f;
        for (var i = 1; i < points.Count; i++) length += Vector2.Distance(points[i - 1], points[i]);
        return length;
    }

    static Vector2[] Resample(IList<Vector2> points)
    {
        var result = new Vector2[Samples];
        var step = Length(points) / (Samples - 1);
        var prev = points[0];
        var next = 1;
        var carried = 0f;
        result[0] = prev;
        for (var k = 1; k < Samples; k++)
        {
            var wanted = step;
            while (next < points.Count)
            {
                var d = Vector2.Distance(prev, points[next]);
                if (carried + d >= wanted && d > 0f)
                {
                    prev = Vector2.Lerp(prev, points[next], (wanted - carried) / d);
                    carried = 0f;
                    break;
                }
                carried += d;
                prev = points[next++];
            }
            result[k] = prev;
        }
        result[Samples - 1] = points[points.Count - 1];
        return result;
    }

    static Vector2[] Normalise(Vector2[] points)
    {
        var centre = points.Aggregate(Vector2.zero, (s, p) => s + p) / points.Length;
        var min = points.Aggregate(points[0], Vector2.Min);
        var max = points.Aggregate(points[0], Vector2.Max);
        var size = Mathf.Max(max.x - min.x, max.y - min.y);
        if (size <= 0f) size = 1f;
        return points.Select(p => (p - centre) / size).ToArray();
    }
}

public class GestureBehaviour : MonoBehaviour
{
    [Serializable]
    class Template
    {
        public string name;
        public Vector2[] points;
    }

    public static event Action<GestureRecognizer.Result> OnRecognition;

    public bool isEnabled;

    [SerializeField] List<Template> templates = new List<Template>();
    [NonSerialized] List<Vector2> _stroke = new List<Vector2>();

    static GestureBehaviour() => EngineHost.OnReset += () => OnRecognition = null;

    bool Recording => isEnabled && isActiveAndEnabled;

    /// <summary>Stand-in only: gives the recognizer a named template gesture (its points in drawing order).</summary>
    public void AddTemplate(string gestureName, params Vector2[] points) =>
        templates.Add(new Template { name = gestureName, points = points.ToArray() });

    /// <summary>Stand-in only: the player's finger reaches this point of the stroke being drawn.</summary>
    public void AddStrokePoint(Vector2 point)
    {
        if (Recording) (_stroke ?? (_stroke = new List<Vector2>())).Add(point);
    }

    /// <summary>Stand-in only: the player lifts the finger; the stroke is recognised and OnRecognition raised.</summary>
    public void EndStroke()
    {
        var stroke = _stroke ?? new List<Vector2>();
        _stroke = new List<Vector2>();
        if (!Recording || stroke.Count < 2 || GestureRecognizer.Length(stroke) <= 0f) return;
        var best = templates
            .Where(t => t.points != null && t.points.Length >= 2 && GestureRecognizer.Length(t.points) > 0f)
            .Select(t => new GestureRecognizer.Result(t.name, GestureRecognizer.Score(stroke, t.points)))
            .OrderByDescending(r => r.Score)
            .ToList();
        if (best.Count == 0) return;
        Debug.Log("Gesture: " + best[0].Name + " " + best[0].Score.ToString("0.00"));
        OnRecognition?.Invoke(best[0]);
    }

    /// <summary>Stand-in only: draws a whole stroke through the points, then ends it.</summary>
    public void Draw(params Vector2[] points)
    {
        foreach (var p in points) AddStrokePoint(p);
        EndStroke();
    }
}
