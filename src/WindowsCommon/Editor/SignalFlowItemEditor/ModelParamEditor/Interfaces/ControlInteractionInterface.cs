/*
 * Mouse events a control reports to its editor, each keyed by control ID: capture start, a drag
 * given as a delta point, capture end, double-click and right-click.
 */
namespace MainApplication.WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor.Interfaces
{
    internal interface ControlInteractionInterface
    {
        void mouseCaptureStartedOnControlWithID(string childID);
        void mouseDraggedOnControlWithID(string childID, System.Windows.Point dragDelta);
        void mouseCaptureEndedOnControlWithID(string controlID);
        void mouseDidDoubleClickOnControl(string controlID);
        void mouseDidRightClickOnControl(string controlID);
    }
}
