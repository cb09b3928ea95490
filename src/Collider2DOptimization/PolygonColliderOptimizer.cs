/*
 * Simplifies the sibling PolygonCollider2D with the Douglas-Peucker routine each time an inspector
 * value changes. On the first call it copies every collider path, and the copies are saved with the
 * scene. Later calls, also after the scene is reopened, always start from those copies, so raising
 * and then lowering tolerance gets the removed points back.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Collider2DOptimization
{
    [RequireComponent(typeof(PolygonCollider2D))]
    public class PolygonColliderOptimizer : MonoBehaviour
    {
        /// <summary>
        /// Distance in the collider's local units. A point is dropped when it lies within this
        /// distance of the line it would simplify into.
        /// </summary>
        public double tolerance;//http://processing.org/discourse/sketch_thread_r_8_6034.html for help on how to adjust tolerance

        PolygonCollider2D coll;

        [System.Serializable]
        class OriginalPath { public List<Vector2> points; }

        [SerializeField, HideInInspector]
        List<OriginalPath> originalPaths = new List<OriginalPath>();

        void OnValidate()
        {
            // An empty list marks that the original paths have not been copied yet, so the copy is
            // taken only once.
            coll = GetComponent<PolygonCollider2D>();
            if (originalPaths.Count == 0)
            {
                //store a copy of the original collider paths if we don't have it already
                for (int i = 0; i < coll.pathCount; i++)
                {
                    List<Vector2> path = new List<Vector2>(coll.GetPath(i));
                    originalPaths.Add(new OriginalPath { points = path });
                }
            }

            // Zero or less turns simplification off and writes the copied points back unchanged.
            if (tolerance <= 0f)
            {
                //set the collider to the original path or else the simplifier will not work well.
                for (int i = 0; i < originalPaths.Count; i++)
                {
                    var path = originalPaths[i].points;
                    coll.SetPath(i, path.ToArray());
                }
            }
            else
            {
                //simplify and set the PolygonCollider2D shape to the DouglasPeucker result
                for (int i = 0; i < originalPaths.Count; i++)
                {
                    var path = originalPaths[i].points;
                    // The copy passed in is not changed. The result is a new list, except when a
                    // path has fewer than 3 points, in which case the same list comes back.
                    path = ShapeOptimizationHelper.DouglasPeuckerReduction(path, tolerance);
                    coll.SetPath(i, path.ToArray());
                }
            }
        }
    }
}
