// Stand-in for DOTween's tweeners (DG.Tweening): a value tweened through a getter and setter, a move along
// a path (linear or Catmull-Rom), and a punch that swings around the start value and comes back to it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>How a value type is blended, offset and measured.</summary>
    internal sealed class ValueOps<T>
    {
        internal Func<T, T, float, T> lerp;
        internal Func<T, T, T> add, sub;
        internal Func<T, double, T> scale;
        internal Func<T, T, float> distance;
        internal Func<T, T> snap;
    }

    internal static class Ops
    {
        internal static readonly ValueOps<float> Float = new ValueOps<float>
        {
            lerp = (a, b, t) => t == 0f ? a : t == 1f ? b : a + (b - a) * t,
            add = (a, b) => a + b, sub = (a, b) => a - b, scale = (a, k) => (float)(a * k),
            distance = (a, b) => Mathf.Abs(b - a), snap = Mathf.Round
        };

        internal static readonly ValueOps<Vector2> Vec2 = new ValueOps<Vector2>
        {
            lerp = (a, b, t) => t == 0f ? a : t == 1f ? b : a + (b - a) * t,
            add = (a, b) => a + b, sub = (a, b) => a - b, scale = (a, k) => new Vector2((float)(a.x * k), (float)(a.y * k)),
            distance = Vector2.Distance, snap = v => new Vector2(Mathf.Round(v.x), Mathf.Round(v.y))
        };

        internal static readonly ValueOps<Vector3> Vec3 = new ValueOps<Vector3>
        {
            lerp = (a, b, t) => t == 0f ? a : t == 1f ? b : a + (b - a) * t,
            add = (a, b) => a + b, sub = (a, b) => a - b, scale = (a, k) => new Vector3((float)(a.x * k), (float)(a.y * k), (float)(a.z * k)),
            distance = Vector3.Distance, snap = v => new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z))
        };

        /// <summary>Euler angles: incremental offsets are kept within 360 so endless spins keep their precision.</summary>
        internal static readonly ValueOps<Vector3> Euler = new ValueOps<Vector3>
        {
            lerp = Vec3.lerp, add = Vec3.add, sub = Vec3.sub, distance = Vec3.distance, snap = Vec3.snap,
            scale = (a, k) => new Vector3((float)(a.x * k % 360.0), (float)(a.y * k % 360.0), (float)(a.z * k % 360.0))
        };

        internal static readonly ValueOps<Quaternion> Rotation = new ValueOps<Quaternion>
        {
            lerp = (a, b, t) => t == 0f ? a : t == 1f ? b : Quaternion.SlerpUnclamped(a, b, t),
            distance = Quaternion.Angle
        };
    }

    internal sealed class ValueTweener<T> : Tweener
    {
        readonly DOGetter<T> _getter;
        readonly DOSetter<T> _setter;
        readonly T _endValue;
        readonly ValueOps<T> _ops;
        internal bool snapping;
        /// <summary>Runs before the start value is read (a rotation keeps its start orientation here).</summary>
        internal Action beforeStartup;
        /// <summary>Changes the end value once the start is known (the shortest way round for a Fast rotation).</summary>
        internal Func<T, T, T> adjustEnd;
        T _from, _to;

        internal ValueTweener(object target, DOGetter<T> getter, DOSetter<T> setter, T endValue, float duration, ValueOps<T> ops)
            : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _ops = ops;
        }

        internal override void Startup()
        {
            beforeStartup?.Invoke();
            _from = _getter();
            _to = isRelative && _ops.add != null ? _ops.add(_from, _endValue) : _endValue;
            if (adjustEnd != null) _to = adjustEnd(_from, _to);
            if (isSpeedBased) duration = SpeedToDuration(_ops.distance(_from, _to));
        }

        internal override void Apply(int loop, float eased)
        {
            T a = _from, b = _to;
            if (loop > 0 && _ops.add != null)
            {
                var offset = _ops.scale(_ops.sub(_to, _from), loop);
                a = _ops.add(a, offset);
                b = _ops.add(b, offset);
            }
            var value = _ops.lerp(a, b, eased);
            _setter(snapping && _ops.snap != null ? _ops.snap(value) : value);
        }
    }

    internal sealed class PathTweener : Tweener
    {
        readonly Transform _transform;
        readonly Vector3[] _waypoints;
        readonly PathType _type;
        readonly int _resolution;
        Vector3[] _points;
        readonly List<float> _lengths = new List<float>();
        readonly List<float> _params = new List<float>();
        float _length;

        internal PathTweener(Transform transform, Vector3[] waypoints, float duration, PathType type, int resolution) : base(transform, duration)
        {
            _transform = transform;
            _waypoints = (Vector3[])waypoints.Clone();
            _type = type;
            _resolution = Mathf.Max(1, resolution);
        }

        internal override void Startup()
        {
            _points = new Vector3[_waypoints.Length + 1];
            _points[0] = _transform.position;
            Array.Copy(_waypoints, 0, _points, 1, _waypoints.Length);
            // A table of path parameter against length walked, so the tween moves at an even speed along the path.
            var steps = _type == PathType.Linear ? 1 : _resolution;
            var prev = _points[0];
            _lengths.Add(0f);
            _params.Add(0f);
            for (var seg = 0; seg < _points.Length - 1; seg++)
                for (var i = 1; i <= steps; i++)
                {
                    var p = seg + (float)i / steps;
                    var at = PointAt(p);
                    _length += Vector3.Distance(prev, at);
                    _lengths.Add(_length);
                    _params.Add(p);
                    prev = at;
                }
            if (isSpeedBased) duration = SpeedToDuration(_length);
        }

        internal override void Apply(int loop, float eased)
        {
            var last = _points.Length - 1;
            if (eased >= 1f || last == 0) { _transform.position = _points[last]; return; }
            if (eased <= 0f || _length <= 0f) { _transform.position = _points[0]; return; }
            var walked = eased * _length;
            var i = _lengths.BinarySearch(walked);
            if (i < 0) i = ~i;
            i = Mathf.Clamp(i, 1, _lengths.Count - 1);
            var span = _lengths[i] - _lengths[i - 1];
            var k = span > 0f ? (walked - _lengths[i - 1]) / span : 0f;
            _transform.position = PointAt(Mathf.Lerp(_params[i - 1], _params[i], k));
        }

        /// <summary>The point at path parameter p: segment index plus the fraction within it.</summary>
        Vector3 PointAt(float p)
        {
            var last = _points.Length - 1;
            var seg = Mathf.Clamp((int)p, 0, last - 1);
            var t = p - seg;
            if (t >= 1f) return _points[seg + 1];
            var p1 = _points[seg];
            var p2 = _points[seg + 1];
            if (_type == PathType.Linear) return p1 + (p2 - p1) * t;
            var p0 = seg > 0 ? _points[seg - 1] : p1;
            var p3 = seg + 2 <= last ? _points[seg + 2] : p2;
            var t2 = t * t;
            var t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }
    }

    internal sealed class PunchTweener : Tweener
    {
        readonly DOGetter<Vector3> _getter;
        readonly DOSetter<Vector3> _setter;
        readonly Vector3 _punch;
        readonly int _vibrato;
        readonly float _elasticity;
        Vector3 _start;
        Vector3[] _offsets;

        internal PunchTweener(object target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 punch, float duration, int vibrato, float elasticity)
            : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _punch = punch;
            _vibrato = vibrato;
            _elasticity = Mathf.Clamp01(elasticity);
        }

        internal override void Startup()
        {
            _start = _getter();
            // Swings out by the punch, back past the start by elasticity, each swing weaker, and ends at the start.
            var swings = Mathf.Max(2, (int)(_vibrato * duration));
            _offsets = new Vector3[swings + 1];
            for (var i = 1; i < swings; i++)
            {
                var strength = 1f - (i - 1f) / (swings - 1f);
                _offsets[i] = i % 2 == 1 ? _punch * strength : -_punch * (strength * _elasticity);
            }
        }

        internal override void Apply(int loop, float eased)
        {
            if (eased >= 1f || eased <= 0f) { _setter(_start); return; }
            var f = eased * (_offsets.Length - 1);
            var i = Mathf.Min((int)f, _offsets.Length - 2);
            _setter(_start + Vector3.LerpUnclamped(_offsets[i], _offsets[i + 1], f - i));
        }
    }
}
