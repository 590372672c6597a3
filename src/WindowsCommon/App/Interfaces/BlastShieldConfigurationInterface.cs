/*
 * The operations a wait overlay exposes, matching what TitledWaitScreen implements: four display
 * modes, manual percent updates, artwork visibility, reading and setting the operation name, and
 * cancelling a running countdown.
 */
using System.Windows;

namespace MainApplication.WindowsCommon.App.Interfaces
{
    interface BlastShieldConfigurationInterface
    {
        void configureForInfiniteMode(string operationName);
        void configureForStaticMode(string operationName);
        void configureForManualProgressMode(string operationName);
        void configureForAutoCountdown(string operationName, double secondsRemaining, bool generateProgressValues);
        void setPercentComplete(double percentComplete);
        void setAstheticArtworkVisibility(Visibility visibility);

        string getOperationName();
        void setOperationName(string operationName);
        void cancel();
    }
}
