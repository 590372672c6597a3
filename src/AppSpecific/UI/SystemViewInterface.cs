/*
 * Declares the single callback a system view uses to report that it is closing.
 */
namespace MainApplication.AppSpecific.UI
{
    public interface SystemViewInterface
    {
        void systemViewIsClosing();
    }
}
