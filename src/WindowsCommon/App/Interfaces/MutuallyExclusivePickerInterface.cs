/*
 * A single callback that reports a picker's newly selected index.
 */
using MainApplication.AppSpecific;

namespace MainApplication.WindowsCommon.App.Interfaces
{
    public interface MutuallyExclusivePickerInterface
    {
        void selectionChanged(int selectedIndex);
    }
}
