/*
 * Callbacks through which a drop-down reports a new integer or string value.
 */
namespace MainApplication.WindowsCommon.App
{
    public interface DropDownViewInterface
    {
        void intValueChanged(int value);
        void stringValueChanged(string value);
    }
}
