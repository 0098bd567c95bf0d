/*
 * Converts an axis-aligned rectangle into the nearest and farthest radius and the angle interval
 * it covers around the origin, all computed in the constructor; the setters are private, so the
 * values do not change afterwards. Corner angles come from Atan2, so they lie in (-π, π], and the
 * radius limits depend on where the origin lies relative to the rectangle.
 */
using System;
using System.Linq;

namespace PolarGeometry
{
    /// <summary>
    /// Radial and angular range that an axis-aligned rectangle covers in polar coordinates.
    /// </summary>
    internal struct AngleRange
    {
        private double radialStart;
        private double radialEnd;
        private double angularMin;
        private double angularMax;
        private double angularSpan;

        public double GetRadialStart()
        {
            return radialStart;
        }

        private void SetRadialStart(double value)
        {
            radialStart = value;
        }

        public double GetRadialEnd()
        {
            return radialEnd;
        }

        private void SetRadialEnd(double value)
        {
            radialEnd = value;
        }

        public double GetAngularMin()
        {
            return angularMin;
        }

        private void SetAngularMin(double value)
        {
            angularMin = value;
        }

        public double GetAngularMax()
        {
            return angularMax;
        }

        private void SetAngularMax(double value)
        {
            angularMax = value;
        }

        public double GetAngularSpan()
        {
            return angularSpan;
        }

        private void SetAngularSpan(double value)
        {
            angularSpan = value;
        }

        /// <summary>
        /// A corner stored with its distance from the origin and its Atan2 angle.
        /// </summary>
        private class PolarPoint
        {
            internal readonly double x;
            internal readonly double y;
            internal readonly double radius;
            internal readonly double angle;

            public PolarPoint(double x, double y)
            {
                this.x = x;
                this.y = y;
                this.radius = Math.Sqrt(x * x + y * y);
                this.angle = Math.Atan2(y, x);
            }
        }

        public AngleRange(double x1, double x2, double y1, double y2)
            : this()
        {
            // Corner coordinates may arrive in any order; sorting them yields the four corners.
            double minX = Math.Min(x2, x1);
            double maxX = Math.Max(x2, x1);
            double minY = Math.Min(y1, y2);
            double maxY = Math.Max(y1, y2);
            PolarPoint[] array = new PolarPoint[4]
            {
            new PolarPoint(minX, minY),
            new PolarPoint(minX, maxY),
            new PolarPoint(maxX, maxY),
            new PolarPoint(maxX, minY)
            };
            // The farthest point of a rectangle is always a corner.
            this.SetRadialEnd(array.Max((PolarPoint p) => p.radius));
            this.SetAngularMin(array.Min((PolarPoint p) => p.angle));
            this.SetAngularMax(array.Max((PolarPoint p) => p.angle));
            // The comparisons are strict: an origin strictly inside covers every direction from
            // radius 0, while an edge lying on zero falls through to the later branches.
            if (0.0 > minX && 0.0 < maxX && 0.0 > minY && 0.0 < maxY)
            {
                this.SetRadialStart(0.0);
                this.SetAngularMin(-Math.PI);
                this.SetAngularMax(Math.PI);
            }
            else if (0.0 > minX && 0.0 < maxX)
            {
                // The rectangle crosses the y-axis without holding the origin, so its nearest
                // point is on that axis. This is minY above the origin or -maxY below it; y from
                // -5 to -2 gives 2.
                this.SetRadialStart((minY >= 0.0) ? minY : (0.0 - maxY));
            }
            else if (0.0 > minY && 0.0 < maxY)
            {
                // Crossing the x-axis to the right of the origin, the nearest point is (minX, 0).
                if (minX >= 0.0)
                {
                    this.SetRadialStart(minX);
                }
                else
                {
                    // To the left, corner angles jump from near π to near -π across the negative
                    // x-axis. The range therefore runs from the top-right corner's angle to 2π
                    // plus the bottom-right corner's angle: x -3..-1, y -1..1 gives 3π/4 to 5π/4.
                    this.SetRadialStart(0.0 - maxX);
                    this.SetAngularMin(array.First((PolarPoint p) => p.x == maxX && p.y == maxY).angle);
                    this.SetAngularMax(Math.PI * 2.0 + array.First((PolarPoint p) => p.x == maxX && p.y == minY).angle);
                }
            }
            else
            {
                // With neither axis crossed, the nearest point is the closest corner.
                this.SetRadialStart(array.Min((PolarPoint p) => p.radius));
            }

            // The span is computed after the branches, so it reflects any override of the angle
            // limits.
            this.SetAngularSpan(this.GetAngularMax() - this.GetAngularMin());
        }
    }
}
