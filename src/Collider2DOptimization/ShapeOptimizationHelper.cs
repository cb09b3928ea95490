/*
 * Implements Douglas-Peucker polyline reduction. The entry method keeps both ends, and the
 * recursion keeps the point farthest from the current chord whenever it lies beyond the tolerance.
 * It then splits the span at that point and repeats on both halves. The kept indices are sorted
 * back into path order and mapped to points. Example with tolerance 0.05: in (0,0), (1,0.1), (2,0)
 * the middle point is 0.1 from the chord and is kept. With tolerance 0.2 the result is (0,0),
 * (2,0).
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Collider2DOptimization
{
    public static class ShapeOptimizationHelper
    {
        /// <summary>
        /// Points with the greatest distance from each other are calculated.
        /// Perpendicular distance between these points and all other points is calculated.	
        /// If the perpendicular distance is higher than the Tolerance argument, then the points are kept.
        /// This recursion continues until there are no more points to run through.
        /// At that time the points that were kept are returned from the method.
        /// </summary>
        /// <param name="Points">Array of Vector2 points that are passed in</param>
        /// <param name="Tolerance">Value to determine whether vertices are kept</param>
        /// <returns></returns>
        /// 
        public static List<Vector2> DouglasPeuckerReduction(List<Vector2> Points, double Tolerance)
        {
            // Null input, or fewer than 3 points, comes back as the same object with no copy made.
            if (Points == null || Points.Count < 3)
                return Points;

            Int32 firstPoint = 0;
            Int32 lastPoint = Points.Count - 1;
            List<Int32> pointIndexsToKeep = new List<Int32>();

            //Add the first and last index to the keepers
            pointIndexsToKeep.Add(firstPoint);
            // The original last index stays in the result even if lastPoint is moved back below.
            pointIndexsToKeep.Add(lastPoint);

            //The first and the last point cannot be the same
            while (Points[firstPoint].Equals(Points[lastPoint]))
            {
                lastPoint--;
            }

            DouglasPeuckerReductionRecursive(Points, firstPoint, lastPoint,
                                              Tolerance, ref pointIndexsToKeep);

            List<Vector2> returnPoints = new List<Vector2>();
            // Recursion adds indices in depth-first order, not path order, so they must be sorted
            // before the points are built.
            pointIndexsToKeep.Sort();
            foreach (Int32 index in pointIndexsToKeep)
            {
                returnPoints.Add(Points[index]);
            }

            return returnPoints;
        }

        /// <summary>
        /// The recursive step of DouglasPeuckerReduction, for the span from firstPoint to lastPoint.
        /// </summary>
        /// <param name="points">The points.</param>
        /// <param name="firstPoint">The first point.</param>
        /// <param name="lastPoint">The last point.</param>
        /// <param name="tolerance">The tolerance.</param>
        /// <param name="pointIndexsToKeep">The point indexs to keep.</param>
        private static void DouglasPeuckerReductionRecursive(List<Vector2> points, Int32 firstPoint, Int32 lastPoint,
                                                              Double tolerance, ref List<Int32> pointIndexsToKeep)
        {
            Double maxDistance = 0;
            Int32 indexFarthest = 0;

            // The loop skips lastPoint, and firstPoint lies at distance 0, so with the strict >
            // test the farthest index is always strictly between the ends. No index is added
            // twice.
            for (Int32 index = firstPoint; index < lastPoint; index++)
            {
                Double distance = PerpendicularDistance(points[firstPoint], points[lastPoint], points[index]);
                if (distance > maxDistance)
                {
                    maxDistance = distance;
                    indexFarthest = index;
                }
            }

            // At or below tolerance, every point between the ends is dropped for this span.
            if (maxDistance > tolerance && indexFarthest != 0)
            {
                //Add the largest point that exceeds the tolerance
                pointIndexsToKeep.Add(indexFarthest);

                // Both halves share indexFarthest as an end point, so each part of the path is
                // checked against its own chord.
                DouglasPeuckerReductionRecursive(points, firstPoint, indexFarthest, tolerance, ref pointIndexsToKeep);
                DouglasPeuckerReductionRecursive(points, indexFarthest, lastPoint, tolerance, ref pointIndexsToKeep);
            }
        }

        /// <summary>
        /// The distance of a point from a line made from point1 and point2.
        /// </summary>
        /// <param name="Point1">The first point of the line.</param>
        /// <param name="Point2">The second point of the line.</param>
        /// <param name="Point">The point whose distance is measured.</param>
        /// <returns></returns>
        public static Double PerpendicularDistance(Vector2 Point1, Vector2 Point2, Vector2 Point)
        {
            //Area = |(1/2)(x1y2 + x2y3 + x3y1 - x2y1 - x3y2 - x1y3)|   *Area of triangle
            //Base = v((x1-x2)²+(x1-x2)²)                               *Base of Triangle*
            //Area = .5*Base*H                                          *Solve for height
            //Height = Area/.5/Base

            Double area = Math.Abs(
                .5f * (Point1.x * Point2.y + Point2.x * Point.y + Point.x
                * Point1.y - Point2.x * Point1.y - Point.x * Point2.y - Point1.x * Point.y));

            Double bottom = Math.Sqrt(Mathf.Pow(Point1.x - Point2.x, 2) + Math.Pow(Point1.y - Point2.y, 2));
            // Same as 2*area/base, which follows from area = 0.5 * base * height.
            Double height = area / bottom * 2;

            return height;
        }
    }
}
