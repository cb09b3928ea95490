/*
 * Draws editor gizmo shapes: a circle built from straight segments around a given axis, and a line
 * ending in a two-stroke arrowhead.
 */
using UnityEngine;
using MeltaRa.Generic;

namespace MeltaRa.Utillities {
    public static class GizmosExtra {

        public static void GizmosDrawCircle( Vector3 position, Vector3 up, float size, int divisions ) {
            // The starting radius vector is forward scaled to size, turned as up is turned from Y,
            // so it lies across up whichever way up points.
            var radius = Quaternion.FromToRotation(Vector3.up, up) * (Vector3.forward * size);
            for (int i = 0; i < divisions; i++) {
                // Each step turns by 360/divisions degrees about up, so 8 divisions give 45°
                // chords and the last chord returns to the start.
                var nextRadius = Quaternion.AngleAxis((360f / divisions), up) * (radius);
                Gizmos.DrawLine(position + radius, position + nextRadius);
                radius = nextRadius;
            }
        }

        public static void GizmosDrawArrow( Vector3 from, Vector3 to, float arrowSize ) {
            Gizmos.DrawLine(from, to);
            var direction = (to - from);
            direction = direction.normalized * arrowSize;
            // The head strokes turn the shaft ±45° about Z, so they spread in the XY plane.
            Gizmos.DrawLine(to, to - (Quaternion.Euler(0, 0, 45) * direction));
            Gizmos.DrawLine(to, to - (Quaternion.Euler(0, 0, -45) * direction));
        }

    }
} 
