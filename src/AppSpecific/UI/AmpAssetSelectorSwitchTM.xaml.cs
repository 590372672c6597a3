/*
 * Implements a three-position switch for the TM amp asset selector. Dragging the thumb hides the
 * cursor and sends per-move deltas to the SwitchController through its
 * ControlInteractionInterface, between capture-started and capture-ended calls. Clicking the
 * background instead sets the switch index from the release point. Mouse capture decides which
 * path a gesture takes: the thumb's capture drives dragging, and the background is captured only
 * when the thumb is not.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor.Interfaces;
using MainApplication.WindowsCommon.Utilities;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for AmpAssetSelectorSwitchTM.xaml
    /// </summary>
    public partial class AmpAssetSelectorSwitchTM : UserControl
    {
        /// <summary>
        /// Created in the constructor and also stored as controlInteractionInterface, so both
        /// fields refer to the same controller.
        /// </summary>
        public SwitchController switchControlManager;

        ControlInteractionInterface controlInteractionInterface;

        /// <summary>
        /// Sent with every interface call as the ID of the dragged control.
        /// </summary>
        private string childID = "switch";

        /// <summary>
        /// The last pointer position relative to switchThumb, reset to 0 at each drag start.
        /// </summary>
        double lastMousePositionX;
        double lastMousePositionY;

        public AmpAssetSelectorSwitchTM()
        {
            InitializeComponent();

            //initialize
            switchControlManager = new SwitchController(parentGrid, switchThumb, offLabel, onLabel, true);

            // Three (double, int) pairs for indices 0 to 2, with the doubles spaced 77 apart.
            switchControlManager.positionData = new List<(double, int)> {(5, 0), (82, 1),  (159, 2)};

            //set interface for gestures
            controlInteractionInterface = switchControlManager;
        }

        private void onMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (sender == switchThumb)
            {
                Mouse.Capture(switchThumb);

                // Reset to 0 so the first delta is measured from the thumb's origin. A press at
                // (10, 4) on the thumb makes the first move from that spot send (10, 4).
                lastMousePositionX = 0.0;
                lastMousePositionY = 0.0;
                Mouse.OverrideCursor = Cursors.None;
                controlInteractionInterface.mouseCaptureStartedOnControlWithID(childID);
            }
            else if (sender == Background && !switchThumb.IsMouseCaptured)
            {
                Mouse.Capture(Background);
            }
        }

        private void onMouseMove(object sender, MouseEventArgs e)
        {
            if ( !switchThumb.IsMouseCaptured)
            {
                return;
            }
            if ( e.LeftButton == MouseButtonState.Pressed)
            {
                var currentMousePosition = e.GetPosition(switchThumb);
                // Example: last position (10, 4) and current position (13, 5) give a delta of (3,
                // 1).
                var mouseDeltaPos = new Point(currentMousePosition.X - lastMousePositionX, currentMousePosition.Y - lastMousePositionY);

                lastMousePositionX = currentMousePosition.X;
                lastMousePositionY = currentMousePosition.Y;

                controlInteractionInterface.mouseDraggedOnControlWithID(childID, new Point(mouseDeltaPos.X, mouseDeltaPos.Y));
            }
        }

        private void onMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The cursor is restored on every release, even when no drag was in progress.
            Mouse.OverrideCursor = null;
            if (switchThumb.IsMouseCaptured)
            {
                // The controller is told the drag ended before capture is released.
                controlInteractionInterface.mouseCaptureEndedOnControlWithID(childID);
                switchThumb.ReleaseMouseCapture();
            }
            if (sender == Background && Background.IsMouseCaptured)
            {
                // The position is taken relative to parentGrid, the grid the controller was built
                // with, not relative to the background.
                switchControlManager.setSwitchIndexWithPoint(e.GetPosition(parentGrid));
                Background.ReleaseMouseCapture();
            }
        }
    }
}
