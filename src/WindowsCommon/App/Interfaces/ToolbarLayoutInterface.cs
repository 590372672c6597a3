/*
 * Setters for a toolbar's height and width, given as separate calls.
 */
namespace MainApplication.WindowsCommon.App.Interfaces
{
    public interface ToolbarLayoutInterface
    {
        void setToolbarHeight(double height);
        void setToolbarWidth(double width);
    }
}
