/*
 * Child controls, identified by string ID, report or query an index and request or release
 * capture.
 */
namespace MainApplication.WindowsCommon.App.Interfaces
{
    public interface IndexInterface
    {
        void indexChanged(int index, string childID);
        int getCurrentIndex(string childID);
        bool requestCapture(string childID);
        void releaseCapture();
    }
}
