/*
 * Hosts the app's window and drives startup. The constructor restores the last device ID from a
 * JSON file in the user's application data folder, then either shows an acceptance view or goes
 * straight to proceedWithSetup. proceedWithSetup shows a wait screen and, on a background thread,
 * registers this window with ParamValueServer for six systemState parameters and starts the
 * engine. The engine then reports progress through setParamValue, which queues each change onto
 * the UI dispatcher to update the wait screen and, once a sync finishes, swaps in a MainContainer.
 * A window hook also blocks resizing through the system size command.
 */
using MainApplication.AppSpecific;
using MainApplication.AppSpecific.UI;
using MainApplication.WindowsCommon;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.Data;
using MainApplication.WindowsCommon.App.Interfaces;
using MainApplication.WindowsCommon.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.Interfaces;
using Newtonsoft.Json;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.IO;

namespace MainApplication
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, ParamValueContainerInterface
    {

        /// <summary>
        /// Wait screen shown during startup; it is created in the constructor so its mode can be
        /// set before it becomes the window content.
        /// </summary>
        TitledWaitScreen theShield;
        /// <summary>
        /// Refers to the same object as theShield once proceedWithSetup runs; setParamValue sends
        /// progress messages through this interface, so it is null until then.
        /// </summary>
        BlastShieldConfigurationInterface blastShieldConfigurationInterface;

        /// <summary>
        /// Guards against building a second MainContainer when both the online and the offline
        /// sync-completed notifications arrive.
        /// </summary>
        bool mainContainerWasCreated = false;

        MainContainer? container;

        /// <summary>
        /// Parameters this window asks ParamValueServer for, as (group, param) pairs; the index
        /// fields below must match the order in which proceedWithSetup adds them.
        /// </summary>
        private List<(string,string)> paramDefs;
        /// <summary>
        /// Created fresh for each window instance and returned by getUniqueIdentifier.
        /// </summary>
        private string guid;

        /// <summary>
        /// Not set in the constructor, so it keeps the default 0, which is the position of
        /// deviceSyncStarted in paramDefs.
        /// </summary>
        private int deviceSyncStartedParamIndex;
        private int deviceSyncCompletedParamIndex;
        private int deviceOfflineSyncCompletedParamIndex;
        private int syncingDevicePresetsParamIndex;
        private int syncingDeviceImpulseResponsesIndex;

        private int activeDeviceAvailableParamIndex;

        private const int WM_SYSCOMMAND = 0x112;
        private const int SC_MOVE = 0xF010;
        /// <summary>
        /// Windows system-command IDs for WndProc; only SC_SIZE is acted on.
        /// </summary>
        private const int SC_SIZE = 0xF000;

        public MainWindow()
        {
            theShield = new TitledWaitScreen();

            paramDefs = new List<(string,string)>();
            guid = Guid.NewGuid().ToString();

            // Each index points at the paramDefs entry added in the same position by
            // proceedWithSetup; reordering the Add calls without updating these makes
            // setParamValue match the wrong names.
            deviceSyncCompletedParamIndex = 1;
            deviceOfflineSyncCompletedParamIndex = 2;
            syncingDevicePresetsParamIndex = 3;
            syncingDeviceImpulseResponsesIndex = 4;

            activeDeviceAvailableParamIndex = 5;

            InitializeComponent();

            Title = "THR Remote";

            // The window handle exists only after SourceInitialized, so the message hook is
            // installed from that event rather than here.
            SourceInitialized += MainWindow_SourceInitialized;

            // next see if a device connections settings file exists.
            string filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\Ralleria\\THR Remote\\deviceConnection.json";
            // When no saved file exists, the last connected device ID already held in
            // AppProperties is used unchanged.
            if (File.Exists(filePath))
            {
                // read the contents of the file
                StreamReader reader = new StreamReader(filePath, false);
                string fileContents = reader.ReadToEnd();

                reader.Close();

                DeviceConnection deviceConnection = JsonConvert.DeserializeObject<DeviceConnection>(fileContents);
                // Copies the saved ID into AppProperties so proceedWithSetup and the style check
                // below read it from one place.
                AppProperties.Instance.setAppProperty(AppProperties.appPropertyKeyLastConnectedDeviceID, deviceConnection.lastDeviceID);
            }

            // The stored acceptance flag is cast directly to bool, so the property must hold a
            // boolean value.
            if((bool)AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyAcceptedEULAAgreement2024))
            {
                proceedWithSetup();
            }
            else
            {
                AcceptanceView acceptanceView = new AcceptanceView("https://www.ralleria.com/en/apps_docs/apps_guitar/guitar_EULA_general_using_paid_products_20240701.html", Properties.Resources.ResourceManager.GetString("eulapage"), "");
                acceptanceView.acceptButton.PreviewMouseDown += acceptButtonPressed;
                acceptanceView.declineButton.PreviewMouseDown += declineButtonPressed;

                this.AllowsTransparency = false;
                this.Content = acceptanceView;
            }


            // Prefers the live connection's device ID and falls back to the stored last ID, so the
            // THRTM window style can be applied even when no device is attached.
            int deviceIDToCheck;
            if (EngineInterfaceUtils.isConnectedToDevice() == true)
            {
                deviceIDToCheck = EngineInterfaceUtils.getConnectedDeviceID();
            }
            else
            {
                deviceIDToCheck = Convert.ToInt32(AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyLastConnectedDeviceID));
            }

            if (deviceIDToCheck == (int)Model.THRTM)
            {
                this.Style = (Style)Application.Current.Resources["CustomWindowStyleTM"];
            }
        }

        void MainWindow_SourceInitialized(object? sender, EventArgs e)
        {
            IntPtr handle = (new WindowInteropHelper(this)).Handle;
            HwndSource.FromHwnd(handle).AddHook(new HwndSourceHook(WndProc));
        }

        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_SYSCOMMAND)
            {
                // The low four bits of a system-command wParam are used by Windows internally, so
                // they are masked off before comparing; for example 0xF002 becomes 0xF000, which
                // is SC_SIZE.
                int command = wParam.ToInt32() & 0xfff0;
                if (command == SC_SIZE)
                {
                    // Marking the message handled stops its default processing, so sizing through
                    // the system command is blocked while every other message passes through.
                    handled = true;
                }
            }

            return IntPtr.Zero;
        }

        private void acceptButtonPressed(object? sender, MouseButtonEventArgs mouseEventArgs)
        {
            // Storing acceptance first means the next launch takes the proceedWithSetup branch in
            // the constructor and skips the acceptance view.
            AppProperties.Instance.setAppProperty(AppProperties.appPropertyKeyAcceptedEULAAgreement2024, true);

            proceedWithSetup();
        }

        private void declineButtonPressed(object? sender, MouseButtonEventArgs mouseEventArgs)
        {
            // Closes the window without ever calling proceedWithSetup, so the engine is not
            // started.
            System.Windows.Application.Current.MainWindow.Close();
        }

        private void proceedWithSetup()
        { 
            // Chooses the wait-screen look from the last connected model: THRA gets acoustic mode,
            // THRTM gets TM mode, and any other ID gets standard mode.
            if (Convert.ToInt32(AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyLastConnectedDeviceID)) == (int)Model.THRA)
            {
                theShield.setAcousticMode();
            }
            else if (Convert.ToInt32(AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyLastConnectedDeviceID)) == (int)Model.THRTM)
            {
                theShield.setTMMode();
            }
            else
            {
                theShield.setStandardMode();
            }
            // Assigned before the engine thread starts so that setParamValue callbacks have a
            // screen to update.
            blastShieldConfigurationInterface = theShield;
            theShield.configureForInfiniteMode("Creating THR Engine");
            this.Content = theShield;

            // Engine setup runs off the UI thread; as a background thread it does not keep the
            // process alive after the window closes.
            Thread theEngineInterfaceThread = new Thread(() =>
            {
                Thread.CurrentThread.IsBackground = true;

                ParamValueServer? engineInterface = ParamValueServer.Instance;
                if (engineInterface != null)
                {
                    // The order of these six entries is what the index fields refer to.
                    paramDefs.Add(("systemState", "deviceSyncStarted"));
                    paramDefs.Add(("systemState", "deviceSyncCompleted"));
                    paramDefs.Add(("systemState", "deviceOfflineSyncCompleted"));
                    paramDefs.Add(("systemState", "syncingDevicePresets"));
                    paramDefs.Add(("systemState", "syncingDeviceImpulseResponses"));
                    paramDefs.Add(("systemState", "activeDeviceAvailable"));

                    // paramDefs is filled before this window registers, and registration comes
                    // before initialize, data-model setup and start; setParamValue depends on the
                    // list being complete.
                    ParamValueServer.Instance.register(this);

                    engineInterface.initialize();

                    AppSpecificUtils.initializeDataModel();

                    engineInterface.start();
                }
            });

            theEngineInterfaceThread.Start();

        }

        public UserControl getMainContainer()
        {
            // Casts the current content, so it throws if Content is not a UserControl.
            return (UserControl)this.Content;
        }

        private void onAppClosing(object? sender, CancelEventArgs? e)
        {
            // Properties are saved before the engine is shut down.
            AppProperties.Instance.savePropertiesToDisk();

            ParamValueServer.Instance.shutDown();
        }

        #region ParamValueContainerInterface
        public List<(string, string)> getParamDefs()
        {
            // Returns the live list, not a copy.
            return paramDefs;
        }

        public object? getParamValue(string groupID, string paramID)
        {
            // Returns null for every request; this window supplies no parameter values.
            return null;
        }

        public string getUniqueIdentifier()
        {
            return guid;
        }

        public void processPostRegistration()
        {
        }

        public void sendValuesToEngine()
        {
        }

        public void setEditState(ParamValueEditState editState)
        {
        }

        /// <summary>
        /// Compares paramID against the names stored in paramDefs. UI work is queued with
        /// BeginInvoke so it runs on the UI thread, and the method returns unknownParamID in every
        /// case, whether or not a name matched.
        /// </summary>
        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {
            if (groupID == "systemState")
            {
                if (paramID == paramDefs[deviceSyncStartedParamIndex].Item2)
                {
                    // Shows an indefinite progress state while the device sync runs.
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { blastShieldConfigurationInterface.configureForInfiniteMode("Syncing to device..."); }));
                }
                else if (paramID == paramDefs[deviceSyncCompletedParamIndex].Item2)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        blastShieldConfigurationInterface.configureForStaticMode("");

                        // Both sync-completed paths build the MainContainer at most once. The flag
                        // is read and set inside the queued UI-thread actions, so two
                        // notifications cannot both pass this check.
                        if (mainContainerWasCreated == false)
                        {
                            mainContainerWasCreated = true;

                            container = new MainContainer();
                            this.Content = container;
                        }
                        }));
                }
                else if (paramID == paramDefs[deviceOfflineSyncCompletedParamIndex].Item2)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        // The offline path cancels the wait screen instead of switching it to
                        // static mode.
                        blastShieldConfigurationInterface.cancel();
                        
                        if (mainContainerWasCreated == false)
                        {
                            mainContainerWasCreated = true;

                            container = new MainContainer();
                            this.Content = container;
                        }
                    }));
                }
                else if (paramID == paramDefs[syncingDevicePresetsParamIndex].Item2)
                {
                }
                else if (paramID == paramDefs[syncingDeviceImpulseResponsesIndex].Item2)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => { blastShieldConfigurationInterface.setOperationName("Syncing Device Impulse Responses..."); }));
                }
                else if (paramID == paramDefs[activeDeviceAvailableParamIndex].Item2)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                        // value carries a model ID and chooses the wait-screen mode by the same
                        // rule as proceedWithSetup.
                        if (Convert.ToInt32(value) == (int)Model.THRA)
                        {
                            theShield.setAcousticMode();
                        }
                        else if (Convert.ToInt32(value) == (int)Model.THRTM)
                        {
                            theShield.setTMMode();
                        }
                        else
                        {
                            theShield.setStandardMode();
                        }
                    }));

                    // The connect command is sent from a new background thread rather than from
                    // inside this callback.
                    Thread theEngineInterfaceThread = new Thread(() =>
                    {
                        Thread.CurrentThread.IsBackground = true;

                        ParamValueServer.Instance.setStringParamValue("deviceCommand", "connectEngineInterfaceToActiveDevice", "");
                    });

                    theEngineInterfaceThread.Start();
                }
            }
            return EngineInterfaceError.unknownParamID;
        }

        #endregion

        public void updateValuesFromEngine()
        {
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Key presses are ignored until a sync has completed and the MainContainer exists.
            if (container != null)
            {
                container.handleKeyEvent(e);
            }
        }
    }
}
