/*
 * Shows the connected amp's name, firmware versions and update availability, plus any wireless
 * transmitter, and runs the amp's and the transmitter's firmware updates. The dialog registers
 * with ParamValueServer as a container for the systemState values in paramDefs and unregisters
 * when closed. Each value change is posted to the UI thread, where progress moves the bar, the
 * completion and failure values end a running update, and any other value redraws the display.
 * Updates run on worker threads that send deviceCommand string parameters; an error returned there
 * also ends the update through setUpdateRunning on the dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.Data;
using MainApplication.WindowsCommon.Utilities;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.Interfaces;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for THRSystemDialog.xaml: the amp's and the wireless transmitter's versions, and their firmware updates
    /// </summary>
    public partial class THRSystemDialog : Window, ParamValueContainerInterface
    {
        // MARK: Private Variables

        private SystemViewInterface systemViewInterface;
        /// <summary>
        /// Identifies this dialog to ParamValueServer through getUniqueIdentifier; a new GUID per
        /// dialog keeps two instances apart.
        /// </summary>
        private string guid;
        /// <summary>
        /// True from the start of an update until a completion, failure or error message arrives;
        /// while true the update button stays disabled.
        /// </summary>
        private bool updateIsRunning;

        /// <summary>
        /// Positions in paramDefs of the values setParamValue handles specially; they must match
        /// the list's order, so an entry inserted ahead of them means changing these too.
        /// </summary>
        private int engineProgressParamIndex = 0;
        private int firmwareUpdateCompletedParamIndex = 1;
        private int firmwareUpdateFailedParamIndex = 2;
        private int wirelessTransmitterFirmwareUpdateCompletedParamIndex = 3;

        /// <summary>
        /// The values this dialog observes; the last three are not matched by setParamValue and
        /// only trigger a redraw.
        /// </summary>
        private List<(string groupID, string paramID)> paramDefs = new List<(string, string)>
        {
            ("systemState", "engineProgress"),
            ("systemState", "firmwareUpdateCompleted"),
            ("systemState", "firmwareUpdateFailed"),
            ("systemState", "firmwareUpdateWirelessTransmitterUpdateCompleted"),
            ("systemState", "engineInterfaceConnectedToDevice"),
            ("systemState", "currentDeviceFlashFirmwareVersion"),
            ("systemState", "wirelessTransmitterAndReceiverData")
        };

        // MARK: Construction/Destruction

        public THRSystemDialog(SystemViewInterface systemViewInterface)
        {
            this.systemViewInterface = systemViewInterface;
            guid = Guid.NewGuid().ToString();

            InitializeComponent();

            // The GUID is set before this call, so getUniqueIdentifier has its value from
            // registration on.
            ParamValueServer.Instance.register(this);
        }

        private void onClosed(object sender, EventArgs e)
        {
            // Unregistering first stops value changes from reaching the closed window; then the
            // owner is told the dialog is going.
            ParamValueServer.Instance.unregisterContainer(this);
            systemViewInterface.systemViewIsClosing();
        }

        private void onCloseButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        // MARK: Display

        private void updateDisplay()
        {
            bool isConnected = EngineInterfaceUtils.isConnectedToDevice();
            (int bundledVersion, int minVersionSupportingUpdate, int minVersionSupportingAutoPowerOff) versions = getFirmwareVersionsForModel(EngineInterfaceUtils.getConnectedDeviceID());
            int flashFirmwareVersion = EngineInterfaceUtils.getConnectedDeviceFlashFirmwareVersion();
            // An update is offered only for a version older than the bundled one and no older than
            // the oldest that can take an update: with bundled 20 and minimum 10, version 15
            // qualifies while 25 and 5 do not.
            bool updateIsAvailable = isConnected && (flashFirmwareVersion < versions.bundledVersion) && (flashFirmwareVersion >= versions.minVersionSupportingUpdate);

            if (isConnected)
            {
                systemView.deviceNameLabel.Content = EngineInterfaceUtils.getConnectedDeviceName();
                systemView.firmwareVersionLabel.Content = EngineInterfaceUtils.getConnectedDeviceFlashFirmwareVersionString();
                systemView.usbFirmwareVersionLabel.Content = EngineInterfaceUtils.getConnectedDeviceUSBFirmwareVersionString();
                systemView.updateAvailabilityLabel.Content = updateIsAvailable ? "An update is available" : "Up to date";
            }
            else
            {
                systemView.deviceNameLabel.Content = "Not connected";
                systemView.firmwareVersionLabel.Content = "";
                systemView.usbFirmwareVersionLabel.Content = "";
                systemView.updateAvailabilityLabel.Content = "";
            }

            (string, string, string, string, string) wirelessAccessoryData = EngineInterfaceUtils.getWirelessAccessoryData();
            int transmitterModelID = 0;
            // A transmitter counts as present only when the third field of the accessory data
            // parses as an integer; that number picks the model name and the fourth field gives
            // the version text.
            bool hasTransmitter = isConnected && Int32.TryParse(wirelessAccessoryData.Item3, out transmitterModelID);

            if (hasTransmitter)
            {
                systemView.transmitterLabel.Content = getTransmitterModelName(transmitterModelID) + ", version " + wirelessAccessoryData.Item4;
            }
            else
            {
                systemView.transmitterLabel.Content = "None";
            }

            updateFirmwareButton.IsEnabled = updateIsAvailable && !updateIsRunning;
        }

        /// <summary>
        /// Resets the bar to zero and shows it only while running, then redraws, which also enables
        /// or disables the update button from the new state.
        /// </summary>
        private void setUpdateRunning(bool running, string status)
        {
            updateIsRunning = running;
            statusText.Text = status;
            progressBar.Value = 0;
            progressBar.Visibility = running ? Visibility.Visible : Visibility.Collapsed;

            updateDisplay();
        }

        private static (int bundledVersion, int minVersionSupportingUpdate, int minVersionSupportingAutoPowerOff) getFirmwareVersionsForModel(int model)
        {
            // Only THR Acoustic and THR TM have versions of their own; any other device ID, the
            // plain THR included, gets the general ones.
            if (model == (int)Model.THRA)
                return (AppSpecificUtils.bundledFirmwareVersionTHRAcoustic, AppSpecificUtils.minFirmwareVersionSupportingUpdateTHRAcoustic, AppSpecificUtils.minFirmwareVersionSupportingAutoPowerOffTHRAcoustic);

            // every THR TM firmware has auto power off
            if (model == (int)Model.THRTM)
                return (AppSpecificUtils.bundledFirmwareVersionTHRTM, AppSpecificUtils.minFirmwareVersionSupportingUpdateTHRTM, 0);

            return (AppSpecificUtils.bundledFirmwareVersion, AppSpecificUtils.minFirmwareVersionSupportingUpdate, AppSpecificUtils.minFirmwareVersionSupportingAutoPowerOff);
        }

        private static string getTransmitterModelName(int model)
        {
            if (model == (int)SELRIRIOModel.relayG10II)
                return "Relay G10 II";

            if (model == (int)SELRIRIOModel.YW10T)
                return "YW10T";

            // Any model ID other than the two above, relayG10 included, is named Relay G10.
            return "Relay G10";
        }

        // MARK: Updates

        private void onUpdateFirmwareButtonClick(object sender, RoutedEventArgs e)
        {
            triggerFirmwareUpdate();
        }

        // backs the presets up to the file MainContainer.promptForPresetRestoreIfNeeded offers to restore, then installs the bundled firmware
        public void triggerFirmwareUpdate()
        {
            (int bundledVersion, int minVersionSupportingUpdate, int minVersionSupportingAutoPowerOff) versions = getFirmwareVersionsForModel(EngineInterfaceUtils.getConnectedDeviceID());
            string backupFolderPath = Path.Combine(Path.GetTempPath(), AppSpecificUtils.preFirmwareBackupTempFolderName);
            string backupFilePath = Path.Combine(backupFolderPath, AppSpecificUtils.preFirmwareBackupFileName + AppSpecificUtils.archiveFileExtension);

            // This runs on the UI thread, so the button is disabled before the worker starts.
            setUpdateRunning(true, "Backing up the presets of your THR amp...");

            // The engine commands run on a new thread; every change to the window from it is
            // posted with Dispatcher.BeginInvoke, since WPF controls may only be touched on the
            // thread that owns them.
            new Thread(() =>
            {
                Directory.CreateDirectory(backupFolderPath);

                // The backup must succeed before anything is flashed; on failure the firmware
                // command is never sent.
                EngineInterfaceError error = ParamValueServer.Instance.setStringParamValue("deviceCommand", "backupDeviceToArchiveAtPath", backupFilePath);

                if (error != EngineInterfaceError.success)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => { setUpdateRunning(false, "The update was not started: the presets of your THR amp could not be backed up."); }));
                    return;
                }

                // the update turns auto power off on; MainContainer turns it off again after an update from a version without it
                if (EngineInterfaceUtils.getConnectedDeviceFlashFirmwareVersion() < versions.minVersionSupportingAutoPowerOff)
                {
                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyKeyUpdateFromNoPowerOffVersion, true);
                }

                Application.Current.Dispatcher.BeginInvoke((Action)(() => { statusText.Text = "Updating the firmware of your THR amp. Do not disconnect or turn off your THR amp."; }));

                // The version to install goes as decimal text. A success return does not end the
                // update; the firmwareUpdateCompleted or firmwareUpdateFailed value arriving later
                // in setParamValue does.
                error = ParamValueServer.Instance.setStringParamValue("deviceCommand", "updateDeviceFirmware", versions.bundledVersion.ToString());

                if (error != EngineInterfaceError.success)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => { setUpdateRunning(false, "The firmware update failed."); }));
                }
            }).Start();
        }

        public void triggerG10TFirmwareUpdate(int model, bool isRescue)
        {
            // isRescue only changes the wording; the same transmitter command is sent either way.
            string operation = isRescue ? "Reinstalling" : "Updating";

            setUpdateRunning(true, operation + " the firmware of your " + getTransmitterModelName(model) + " Transmitter. Do not remove it from your THR amp.");

            new Thread(() =>
            {
                // The transmitter model goes as decimal text; a finished transfer is reported
                // later as the transmitter completion value in setParamValue.
                EngineInterfaceError error = ParamValueServer.Instance.setStringParamValue("deviceCommand", "updateWirelessTransmitterFirmware", model.ToString());

                if (error != EngineInterfaceError.success)
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => { setUpdateRunning(false, "The transmitter update failed."); }));
                }
            }).Start();
        }

        // MARK: ParamValueContainerInterface

        public List<(string groupID, string paramID)> getParamDefs()
        {
            return paramDefs;
        }

        public object getParamValue(string groupID, string paramID)
        {
            // The dialog holds no values of its own to report; it only reacts to changes.
            return null;
        }

        public string getUniqueIdentifier()
        {
            return guid;
        }

        /// <summary>
        /// There is nothing to send or to set up here; the dialog only listens.
        /// </summary>
        public void processPostRegistration()
        {
        }

        public void sendValuesToEngine()
        {
        }

        public void setEditState(ParamValueEditState editState)
        {
        }

        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {
            // The work is posted to the UI thread and success is returned at once, before it has
            // run, whatever the value.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                if (paramID == paramDefs[engineProgressParamIndex].paramID)
                {
                    progressBar.Value = Convert.ToDouble(value);
                }
                else if (paramID == paramDefs[firmwareUpdateCompletedParamIndex].paramID)
                {
                    setUpdateRunning(false, "The firmware was transferred to your THR amp. It reprograms itself and turns off; then turn it on again.");
                }
                else if (paramID == paramDefs[firmwareUpdateFailedParamIndex].paramID)
                {
                    setUpdateRunning(false, "The firmware update failed.");
                }
                else if (paramID == paramDefs[wirelessTransmitterFirmwareUpdateCompletedParamIndex].paramID)
                {
                    setUpdateRunning(false, "The firmware was transferred to your transmitter.");
                }
                else
                {
                    // Connection, firmware version and transmitter changes redraw everything from
                    // EngineInterfaceUtils instead of using value.
                    updateDisplay();
                }
            }));

            return EngineInterfaceError.success;
        }

        public void updateValuesFromEngine()
        {
            // A full refresh just redraws, since the display reads its values from
            // EngineInterfaceUtils rather than having them pushed in.
            Application.Current.Dispatcher.BeginInvoke((Action)(() => { updateDisplay(); }));
        }
    }
}
