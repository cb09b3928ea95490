// Stand-in for UnityEngine.Input, Touch and TouchPhase: no device here; a test or host gives the touches and
// the mouse position. A given touch goes on from frame to frame: Began and Moved become Stationary after the
// frame they were seen in, Ended and Canceled are gone after theirs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly List<Touch> _touches = new List<Touch>();

        static Input()
        {
            EngineHost.AfterLateUpdate += dt => AdvanceTouches();
            EngineHost.OnReset += () => { _touches.Clear(); mousePosition = Vector3.zero; };
        }

        public static int touchCount => _touches.Count;
        public static Touch[] touches => _touches.ToArray();
        public static Vector3 mousePosition { get; private set; }

        /// <summary>Stand-in only: the touches on the screen from the next frame on (none: no touch); they carry on
        /// from frame to frame as the class comment says, until set again. EngineHost.Reset clears them.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            _touches.Clear();
            _touches.AddRange(touches);
        }

        /// <summary>Stand-in only: the mouse position in pixels from the next frame on. EngineHost.Reset sets it back to zero.</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        static void AdvanceTouches()
        {
            _touches.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (var i = 0; i < _touches.Count; i++)
            {
                var t = _touches[i];
                t.phase = TouchPhase.Stationary;
                _touches[i] = t;
            }
        }
    }
}
