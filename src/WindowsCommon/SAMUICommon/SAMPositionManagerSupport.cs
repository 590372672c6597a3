/*
 * Helpers for building rounded WPF paths, plus small UI data holders. SAMBezierUtils appends
 * quarter-circle arcs to a PathFigure and returns each arc's end point, so calls can be chained
 * into a rounded outline. SAMDropLocationGrid fades itself in or out and tracks its visibility so
 * repeated requests are ignored. The remaining classes are plain field containers for decoration
 * and selection settings.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using WindowsCommon.EngineInterface;

namespace MainApplication.WindowsCommon.SAMUICommon
{
    /// <summary>
    /// Each helper moves by radius on both axes and adds a 90-degree arc with isLargeArc false and
    /// a stroked edge; only the direction of the end point and the sweep differ. An arc starts at
    /// the figure's current end, so startingPoint must equal that point for the returned point to
    /// describe the drawn curve.
    /// </summary>
    class SAMBezierUtils
    {
        public static Point addRightDownArcToPath(PathFigure pathfigure, double radius, Point startingPoint)
        {
            // For startingPoint (10, 20) and radius 5 the arc ends at (15, 25), turning clockwise
            // from heading right to heading down.
            Point endingPoint = new Point(startingPoint.X + radius, startingPoint.Y + radius);

            ArcSegment arcSegment = new ArcSegment(new Point(endingPoint.X, endingPoint.Y), new Size(radius, radius), 90.0f, false, SweepDirection.Clockwise, true);
            pathfigure.Segments.Add(arcSegment);

            return endingPoint;
        }

        public static Point addDownLeftArcToPath(PathFigure pathfigure, double radius, Point startingPoint)
        {
            // Ends at (X - radius, Y + radius); for example (10, 20) with radius 5 gives (5, 25),
            // turning clockwise.
            Point endingPoint = new Point(startingPoint.X - radius, startingPoint.Y + radius);

            ArcSegment arcSegment = new ArcSegment(new Point(endingPoint.X, endingPoint.Y), new Size(radius, radius), 90.0f, false, SweepDirection.Clockwise, true);
            pathfigure.Segments.Add(arcSegment);

            return endingPoint;
        }

        public static Point addLeftDownArcToPath(PathFigure pathfigure, double radius, Point startingPoint)
        {
            // Same end point as addDownLeftArcToPath but sweeps counterclockwise, so the curve
            // bulges the other way.
            Point endingPoint = new Point(startingPoint.X - radius, startingPoint.Y + radius);

            ArcSegment arcSegment = new ArcSegment(new Point(endingPoint.X, endingPoint.Y), new Size(radius, radius), 90.0f, false, SweepDirection.Counterclockwise, true);
            pathfigure.Segments.Add(arcSegment);

            return endingPoint;
        }

        public static Point addDownRightArcToPath(PathFigure pathfigure, double radius, Point startingPoint)
        {
            // Same end point as addRightDownArcToPath, with a counterclockwise sweep.
            Point endingPoint = new Point(startingPoint.X + radius, startingPoint.Y + radius);

            ArcSegment arcSegment = new ArcSegment(new Point(endingPoint.X, endingPoint.Y), new Size(radius, radius), 90.0f, false, SweepDirection.Counterclockwise, true);
            pathfigure.Segments.Add(arcSegment);

            return endingPoint;
        }
    }

    public class SAMDecorationGrid : Grid
    {
        /// <summary>
        /// Both start at -1; nothing in this file changes them.
        /// </summary>
        public double explicitWidth = -1;
        public double explicitHeight = -1;
    }

    public class SAMDropLocationGrid : Grid
    {
        public double topOrLeftExtension;
        public double bottomOrRightExtension;
        public double widthOrHeight;
        public double firstSlotGap;
        public double lastSlotGap;
        /// <summary>
        /// Starts true, so a first call to show does nothing until hide has run.
        /// </summary>
        public bool isVisible = true;
        /// <summary>
        /// Fade length in seconds, passed to TimeSpan.FromSeconds.
        /// </summary>
        public double hideShowAnimationDuration;

        public void show(bool animated = true)
        {
            // Repeated show calls are ignored, so an already visible grid never restarts its fade.
            if (isVisible == false)
            {
                if (animated == true)
                {
                    // Clearing any running opacity animation first keeps a half-finished fade-out
                    // from competing with the new one; the fade-in then always starts from 0, not
                    // from the current opacity.
                    this.BeginAnimation(UIElement.OpacityProperty, null);

                    DoubleAnimation fadeInAnimation = new DoubleAnimation();

                    fadeInAnimation.From = 0;
                    fadeInAnimation.To = 1;

                    fadeInAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(hideShowAnimationDuration));
                    fadeInAnimation.AutoReverse = false;

                    this.BeginAnimation(UIElement.OpacityProperty, fadeInAnimation);
                }
                else
                {
                    this.Opacity = 1.0;
                }
                isVisible = true;
            }
        }

        public void hide(bool animated = true)
        {
            if (isVisible == true)
            {
                if (animated == true)
                {
                    // As in show, any running fade is cleared, and the fade-out always starts from
                    // full opacity.
                    this.BeginAnimation(UIElement.OpacityProperty, null);

                    DoubleAnimation fadeOutAnimation = new DoubleAnimation();

                    fadeOutAnimation.From = 1;
                    fadeOutAnimation.To = 0;

                    fadeOutAnimation.Duration = new Duration(System.TimeSpan.FromSeconds(hideShowAnimationDuration));
                    fadeOutAnimation.AutoReverse = false;

                    this.BeginAnimation(UIElement.OpacityProperty, fadeOutAnimation);
                }
                else
                {
                    this.Opacity = 0;
                }

                // The flag changes at once, before an animated fade has finished.
                isVisible = false;
            }
        }
    }

    /// <summary>
    /// Plain field container; nothing here validates the fields or sets defaults.
    /// </summary>
    public class ClearEditSelectionData
    {
        public ClearEditSelectionAction clearAction;
        public SelectionState reselectState;
        public bool transmitSelection;
        public bool notifyOfSelectionConfigurationChange;
    }

    /// <summary>
    /// Plain field container; clearEditSelectionData may be null.
    /// </summary>
    public class SelectionData
    {
        public SelectionState selectionState;
        public bool transmitSelectionState;
        public bool notifyOfSelectionConfigurationChange;
        public bool requestEditSelectionRange;
        public ClearEditSelectionData? clearEditSelectionData;
        public EditModeTimerAction editModeTimerAction;
    }
}
