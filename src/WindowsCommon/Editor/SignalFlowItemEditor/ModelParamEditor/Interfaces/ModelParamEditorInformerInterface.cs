/*
 * A single notice that the layout of a child in the editor changed.
 */
namespace MainApplication.WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor.Interfaces
{
    public interface ModelParamEditorInformerInterface
    {
        void modelParamEditorChildLayoutChanged();
    }
}
