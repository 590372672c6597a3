/*
 * Receives a file name and a path name through two separate calls.
 */
namespace MainApplication.WindowsCommon.App.Interfaces
{
    public interface DialogDataReceiverInterface
    {
        void setFileName(string fileName);
        void setPathName(string pathName);
    }
}
