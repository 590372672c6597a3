/*
 * A single call asking an editor control to apply its properties.
 */
using System.Windows.Controls;

namespace MainApplication.WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor.Interfaces
{
    public interface ModelParamEditorControlInterface
    {
        void setControlProperties();
    }
}
