/*
 * Wraps a three-position horizontal switch. The constructor builds a SwitchController over the
 * XAML grid, thumb and labels and gives it the three positions, and the mouse handlers then feed
 * it input. Pressing the thumb captures the mouse and starts a drag, and its movement is passed on
 * as deltas until the button is released. A press and release on Background instead jumps the
 * switch to the point that was clicked.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using WindowsCommon.EngineInterface;
using MainApplication.WindowsCommon.App;

using MainApplication.WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor.Interfaces;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for AmpAssetSelectorSwitch.xaml
    /// </summary>
    public partial class AmpAssetSelectorSwitch : UserControl
    {
        public SwitchController switchControlManager;

        // MARK: Private Variables

        private string childID = "switch";

        private ControlInteractionInterface controlInteractionInterface;

        private double lastMousePositionX;
        private double lastMousePositionY;

        // MARK: Construction/Destruction

        public AmpAssetSelectorSwitch()
        {
            InitializeComponent();      

            switchControlManager = new SwitchController(parentGrid, switchThumb, offLabel, onLabel, true);

            // One entry for each switch index, 0 to 2.
            switchControlManager.positionData = new List<(double, int)> {
                (5.0f, 0), (82.0f, 1), (159.0f, 2)
            };

            // Mouse events reach the same controller through its interaction interface.
            controlInteractionInterface = switchControlManager;
        }

        // MARK: Mouse Event Handling

        private void onMouseDown(object sender, MouseButtonEventArgs e)
        {
            if(sender == switchThumb)
            {
                Mouse.Capture(switchThumb);

                // These are reset to zero, so the first delta is the pointer's position relative
                // to the thumb; after that, each delta is the change since the previous move.
                lastMousePositionX = 0.0f;
                lastMousePositionY = 0.0f;

                Mouse.OverrideCursor = Cursors.None;
                controlInteractionInterface.mouseCaptureStartedOnControlWithID(childID); 
            }
            else if(sender == Background)
            {
                // A background press is ignored while a thumb drag still holds the mouse.
                if(!switchThumb.IsMouseCaptured)
                {
                    Mouse.Capture(Background);
                }
            }
        }

        private void onMouseMove(object sender, MouseEventArgs e)
        {
            // A move counts only during a thumb drag with the left button held.
            if(!switchThumb.IsMouseCaptured)
            {
                return;
            }

            if(e.LeftButton == MouseButtonState.Pressed)
            {
                Point currentPosition = e.GetPosition(switchThumb);
                Point deltaPosition = new Point(currentPosition.X - lastMousePositionX, currentPosition.Y - lastMousePositionY);

                lastMousePositionX = currentPosition.X;
                lastMousePositionY = currentPosition.Y;

                controlInteractionInterface.mouseDraggedOnControlWithID(childID, deltaPosition);
            }
        }

        private void onMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The cursor is restored on every release, because it was hidden when the drag
            // started.
            Mouse.OverrideCursor = null;

            if(switchThumb.IsMouseCaptured)
            {
                // The end of the drag is reported before the capture is released.
                controlInteractionInterface.mouseCaptureEndedOnControlWithID(childID);
                switchThumb.ReleaseMouseCapture();
            }
            else if(sender == Background)
            {
                if(Background.IsMouseCaptured)
                {
                    // Only a press that began on Background and still holds capture sets the
                    // switch from the release point.
                    switchControlManager.setSwitchIndexWithPoint(e.GetPosition(parentGrid));

                    Background.ReleaseMouseCapture();
                }
            }
        }
    }
}
