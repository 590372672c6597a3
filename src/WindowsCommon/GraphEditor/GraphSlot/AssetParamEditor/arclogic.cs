/*
 * Computes points on a circle from a stored center and radius, and builds a clockwise WPF arc
 * segment with a given radius that ends at a given point.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor
{
    class ArcLogic
    {
        private Point centerPoint;
        private double radius;

        public ArcLogic()
        {
        }

        public ArcLogic(Point centerPoint, double radius)
        {
            this.centerPoint = centerPoint;
            this.radius = radius;
        }

        /// <summary>
        /// The angle is in radians, as Math.Sin and Math.Cos expect. For example, angle 0 gives
        /// (center.X + radius, center.Y). WPF's Y axis points down, so growing angles move
        /// clockwise on screen.
        /// </summary>
        public Point findCoordinatesForLocationOnCircle(double angle)
        {
            Point pt = new Point(0, 0);
            pt.Y = centerPoint.Y + radius * Math.Sin(angle);
            pt.X = centerPoint.X + radius * Math.Cos(angle);
            return pt;
        }

        public ArcSegment CreateArc(Point startPoint, Point endPoint, Point centerPoint, double radius)
        {
            ArcSegment segment = new ArcSegment();
            segment.Point = endPoint;
            segment.SweepDirection = SweepDirection.Clockwise;
            segment.Size = new Size(radius, radius);

            return segment;
        }
    }
}
