/*
 * Two calls that show or hide the system view.
 */
namespace MainApplication.WindowsCommon.App.Interfaces
{
    public interface SystemViewVisibilityInterface
    {
        void showSystemView();
        void hideSystemView();
    }
}
