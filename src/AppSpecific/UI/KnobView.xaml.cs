/*
 * Turns mouse drags on a knob into calls on its KnobController: a press captures the mouse and
 * starts the interaction, each move with the left button held sends the movement since the
 * previous event, and losing the capture ends it. Subclasses set the knob and label colors through
 * setColors in their own constructors, which run after this one has built the controller.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using MainApplication.WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor.Interfaces;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for KnobView.xaml: a knob of a THR panel; dragging it up or down turns it through its KnobController
    /// </summary>
    public partial class KnobView : UserControl
    {
        public KnobController knobControlManager;

        // MARK: Private Variables

        private string childID = "knob";

        private ControlInteractionInterface controlInteractionInterface;

        private Point lastMousePosition;

        // MARK: Construction/Destruction

        public KnobView()
        {
            InitializeComponent();

            knobControlManager = new KnobController(knobImageView, indicatorView, imageContainerView, knobLabel, knobValueLabel);
            // The same controller, used only through its interaction interface by the mouse
            // handlers below.
            controlInteractionInterface = knobControlManager;
        }

        /// <summary>
        /// Colors are hex strings such as "#1E1E1E" that BrushConverter turns into brushes; the
        /// value label always takes the name label's color.
        /// </summary>
        protected void setColors(string knobColor, string labelColor)
        {
            BrushConverter converter = new BrushConverter();

            knobBody.Fill = (Brush)converter.ConvertFrom(knobColor);
            knobLabel.Foreground = (Brush)converter.ConvertFrom(labelColor);
            knobValueLabel.Foreground = knobLabel.Foreground;
        }

        // MARK: Mouse Event Handling

        private void onMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Capturing on the image container keeps moves arriving when the pointer leaves the
            // knob; onMouseMove ignores any move without this capture.
            Mouse.Capture(imageContainerView);
            lastMousePosition = e.GetPosition(this);

            controlInteractionInterface.mouseCaptureStartedOnControlWithID(childID);
        }

        private void onMouseMove(object sender, MouseEventArgs e)
        {
            if (!imageContainerView.IsMouseCaptured || e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            Point currentPosition = e.GetPosition(this);
            // Only the change since the last event is sent: a move from (10, 50) to (10, 40) sends
            // (0, -10), an upward drag.
            Point deltaPosition = new Point(currentPosition.X - lastMousePosition.X, currentPosition.Y - lastMousePosition.Y);
            lastMousePosition = currentPosition;

            controlInteractionInterface.mouseDraggedOnControlWithID(childID, deltaPosition);
        }

        private void onMouseUp(object sender, MouseButtonEventArgs e)
        {
            imageContainerView.ReleaseMouseCapture();
        }

        // the drag ends when the capture goes: on mouse up, or when the window loses the mouse mid-drag
        private void onLostMouseCapture(object sender, MouseEventArgs e)
        {
            controlInteractionInterface.mouseCaptureEndedOnControlWithID(childID);
        }
    }
}
