/*
 * Shows a wait overlay, either indefinite or with a countdown, hides it, and reports status text.
 */
namespace MainApplication.WindowsCommon.App.Interfaces
{
    public interface BlastShieldInterface
    {
        void showBlastShield(string operationName, bool isEngineProgressive);
        void showBlastShieldWithCountdown(double timeRemaining, string operationName, bool generateProgressValues);
        void hideBlastShield();
        void reportStatus(string status);
    }
}
