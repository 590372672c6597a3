/*
 * A hosted element receives its parent's size here or is told to close.
 */
namespace MainApplication.WindowsCommon.App.Interfaces
{
    public interface ParentWindowInterface
    {
        void setSize (double parentWidth, double parentHeight);
        void close();
    }
}
