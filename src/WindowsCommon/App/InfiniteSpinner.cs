/*
 * A 32 by 32 dashed ring that turns once every 1.2 seconds; the animation starts in the
 * constructor and is never stopped here.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace MainApplication.WindowsCommon.App
{
    /// <summary>
    /// a ring that turns endlessly while a wait screen shows it
    /// </summary>
    public class InfiniteSpinner : UserControl
    {
        public InfiniteSpinner()
        {
            Width = 32;
            Height = 32;

            Ellipse ring = new Ellipse();
            ring.Stroke = new SolidColorBrush(Color.FromRgb(155, 113, 72));
            ring.StrokeThickness = 4;
            // Dash 4 and gap 2 are measured in multiples of the 4-unit stroke thickness, and the
            // gaps make the turning visible.
            ring.StrokeDashArray = new DoubleCollection { 4, 2 };
            // Rotating about the centre (0.5, 0.5) keeps the ring in place while it spins.
            ring.RenderTransformOrigin = new System.Windows.Point(0.5, 0.5);

            RotateTransform rotation = new RotateTransform();
            ring.RenderTransform = rotation;
            Content = ring;

            DoubleAnimation turn = new DoubleAnimation(0, 360, TimeSpan.FromSeconds(1.2));
            turn.RepeatBehavior = RepeatBehavior.Forever;
            rotation.BeginAnimation(RotateTransform.AngleProperty, turn);
        }
    }
}
