/*
 * Two-position switch control that passes its mouse input to a SwitchController, which owns thumb
 * placement and the index. A press on the thumb starts a drag whose movement goes to the
 * controller and whose release snaps the thumb; a press and release on the track jumps straight to
 * the nearest position. Subclasses restyle it by calling setColors from their constructors.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor.Interfaces;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for HorizontalSwitch.xaml: a two-position off/on switch
    /// </summary>
    public partial class HorizontalSwitch : UserControl
    {
        /// <summary>
        /// Public so owners can pass it on, as KnobGraphSlotEditor.configure does.
        /// </summary>
        public SwitchController switchControlManager;

        // MARK: Private Variables

        private string childID = "switch";

        private ControlInteractionInterface controlInteractionInterface;

        private Point lastMousePosition;

        // MARK: Construction

        public HorizontalSwitch()
        {
            InitializeComponent();

            switchControlManager = new SwitchController(parentGrid, switchThumb, offLabel, onLabel, true);
            // Offset 2 puts the thumb at the track's left for off (index 0) and 22 puts it 20
            // units further right for on (index 1); 20 is also the thumb width drawn in setColors.
            switchControlManager.positionData = new List<(double, int)> { (2.0, 0), (22.0, 1) };
            // Shows off without notifying anyone, because setSwitchIndex only places the thumb and
            // sets the labels.
            switchControlManager.setSwitchIndex(0);
            controlInteractionInterface = switchControlManager;

            setColors("#3A3A3A", "#D8D8D8", "#E6E6E6");
        }

        protected void setColors(string trackColor, string thumbColor, string labelColor)
        {
            BrushConverter converter = new BrushConverter();

            switchTrack.Background = (Brush)converter.ConvertFrom(trackColor);
            offLabel.Foreground = (Brush)converter.ConvertFrom(labelColor);
            onLabel.Foreground = offLabel.Foreground;

            // Draws the thumb as a 20 by 16 rectangle with 3-unit rounded corners and no outline.
            GeometryDrawing thumbDrawing = new GeometryDrawing((Brush)converter.ConvertFrom(thumbColor), null, new RectangleGeometry(new Rect(0, 0, 20, 16), 3, 3));
            switchThumb.Source = new DrawingImage(thumbDrawing);
        }

        // MARK: Mouse Event Handling

        private void onMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender == switchThumb)
            {
                Mouse.Capture(switchThumb);
                // Kept so onMouseMove can compute movement relative to the previous event.
                lastMousePosition = e.GetPosition(parentGrid);

                controlInteractionInterface.mouseCaptureStartedOnControlWithID(childID);
            }
            else if (sender == switchTrack && !switchThumb.IsMouseCaptured)
            {
                // Captured so the release reaches the track even if the pointer has left it; the
                // jump itself happens in onMouseUp.
                Mouse.Capture(switchTrack);
            }
        }

        private void onMouseMove(object sender, MouseEventArgs e)
        {
            if (!switchThumb.IsMouseCaptured || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Point currentPosition = e.GetPosition(parentGrid);
            Point deltaPosition = new Point(currentPosition.X - lastMousePosition.X, currentPosition.Y - lastMousePosition.Y);
            lastMousePosition = currentPosition;

            controlInteractionInterface.mouseDraggedOnControlWithID(childID, deltaPosition);
        }

        private void onMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (switchThumb.IsMouseCaptured)
            {
                controlInteractionInterface.mouseCaptureEndedOnControlWithID(childID);
                switchThumb.ReleaseMouseCapture();
            }
            else if (sender == switchTrack && switchTrack.IsMouseCaptured)
            {
                switchControlManager.setSwitchIndexWithPoint(e.GetPosition(parentGrid));
                switchTrack.ReleaseMouseCapture();
            }
        }
    }
}
