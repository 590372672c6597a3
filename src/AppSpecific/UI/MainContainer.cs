/*
 * Hosts the main editor screen. It picks an amp variant (standard, Acoustic or TM) from the
 * connected or last-connected model ID. It then builds the matching editor, preset view and a
 * hidden full-window wait overlay, and rebuilds them when the engine later reports a different
 * model. Engine notifications in the systemState group arrive through setParamValue, which queues
 * most work on the dispatcher to drive the USB icon, the overlay, the post-connection checks and
 * the wireless transmitter update flow. Those flows share flag fields, and several are guarded by
 * locks because background threads and engine callbacks reach them: one post-connection pass per
 * connection, one update prompt, one server transfer and one manual version check until the
 * transmitter reports update state 0. Firmware backups and the transmitter update record persist
 * on disk or in AppProperties between these steps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using MainApplication.Properties;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.App.Interfaces;
using MainApplication.WindowsCommon.Data;
using MainApplication.WindowsCommon.UI;
using MainApplication.WindowsCommon.Utilities;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.Interfaces;

namespace MainApplication.AppSpecific.UI
{
    public partial class MainContainer : UserControl, BlastShieldInterface, SystemViewInterface, ParamValueContainerInterface
    {
        /// <summary>
        /// Built from connectedModel in the constructor but from the variant flags in recreateUI,
        /// which removes the old view from presetViewContainer before assigning a new one.
        /// </summary>
        private PresetView presetView;
        /// <summary>
        /// Agreement overlay shown after the critical transmitter update prompt is accepted; it is
        /// non-null only while it sits in theTopLevelControl, and both of its button handlers
        /// remove it and set this back to null.
        /// </summary>
        private AcceptanceView g10DataTransmissionAcceptanceView;
        /// <summary>
        /// The constructor and recreateUI each create only one of the three editor fields, chosen
        /// by isConnectedToTHRAcoustic and isConnectedToTHRTM, with the standard editor when both
        /// flags are false; recreateUI tears down whichever ones are non-null.
        /// </summary>
        private THREditor editorView;
        private THREditorAcoustic editorViewAcoustic;
        private THREditorTM editorViewTM;
        /// <summary>
        /// Endless opacity pulse on the USB icon while disconnected; null before the first
        /// disconnect and after a connection removes it, otherwise kept and restarted on later
        /// disconnects.
        /// </summary>
        private Storyboard usbIconAnimationStoryboard;
        /// <summary>
        /// Set when the tuner overlay is shown so the disconnect handler knows to hide it; cleared
        /// when it is hidden.
        /// </summary>
        private bool tunerModeBlastShieldIsShowing;
        /// <summary>
        /// Guards processPostDeviceConnection so the preset restore, auto power-off restore and amp
        /// firmware check run once per connection; cleared on every disconnect and when the user
        /// starts an amp firmware update.
        /// </summary>
        private bool postDeviceConnectionProcessingCompleted;
        /// <summary>
        /// Variant flags: at most one is true, since both are set by comparing one model ID with
        /// two different constants; together they choose colors, artwork, editor type and firmware
        /// thresholds.
        /// </summary>
        private bool isConnectedToTHRAcoustic;
        private bool isConnectedToTHRTM;
        /// <summary>
        /// Model ID read once at construction and used only to build the first preset view; later
        /// model changes update the flags instead.
        /// </summary>
        private int connectedModel;
        private TitledWaitScreen blastShield;
        /// <summary>
        /// Refers to the same view object as blastShield; this reference is used for mode,
        /// progress, operation-name and cancel calls while blastShield handles visibility.
        /// </summary>
        private BlastShieldConfigurationInterface blastShieldConfigurationInterface;
        /// <summary>
        /// Non-null while a system dialog is open; systemViewIsClosing clears it.
        /// onSystemButtonClick and checkFirmwareVersionAndOfferUpdateIfNeeded reuse an open one,
        /// while the forced and prompted update paths create a new one and overwrite the reference.
        /// </summary>
        private THRSystemDialog systemDialog;
        /// <summary>
        /// Temp folder that holds the preset archive made before a firmware update;
        /// promptForPresetRestoreIfNeeded looks for the archive inside it and deletes the whole
        /// folder once it is handled.
        /// </summary>
        private string presetBackupTargetFolderPath;
        /// <summary>
        /// One-shot gate for the transmitter update prompts. It is tested and cleared under
        /// g10TNotificationLock so only one prompt appears, and it is set again on disconnect, on
        /// update state 0, or by the one-second timer after a declined critical update.
        /// </summary>
        private bool canShowG10TUpdateNotification;
        private object g10TNotificationLock;
        /// <summary>
        /// Gate so the saved transmitter update record is sent by only one transfer attempt; it is
        /// reset only when the transmitter reports update state 0.
        /// </summary>
        private bool canTransmitG10DataToServer;
        private object g10TServerTransmissionLock;
        private object g10TManualVersionCheckLock;
        /// <summary>
        /// Limits doManualG10TVersionCheckAndPromptForUpdateIfNeeded to one run until update state
        /// 0 clears it.
        /// </summary>
        private bool didPerformManualG10TVersionCheck;
        private bool didTransmitUpdateInfoForLatestG10TUpdate;
        /// <summary>
        /// Last accessory data read on a background thread. Item3 is parsed as the transmitter
        /// model ID and Item5 as its firmware version; all five empty means the data has not been
        /// read yet.
        /// </summary>
        private (string, string, string, string, string) cachedWirelessAccessoryData;
        /// <summary>
        /// Results of the background manual version check; they are consumed and cleared on the UI
        /// thread the next time the engine reports a device connection.
        /// </summary>
        private bool shouldPromptForNonCriticalUpdate;
        private bool shouldPromptForG10TRescueUpdate;
        /// <summary>
        /// Set whenever a transmitter update is started from this class, except in
        /// acceptButtonPressed; the next reported connection shows the safe-to-unplug message and
        /// clears it.
        /// </summary>
        private bool didPerformNonCriticalUpdate;

        /// <summary>
        /// Per-instance identifier returned by getUniqueIdentifier; it is created once in the
        /// constructor and never changes afterwards.
        /// </summary>
        private string guid;
        /// <summary>
        /// Parameters this container subscribes to, as (group, parameter) pairs; each ...ParamIndex
        /// field is a position in this list, so the list order and those fields must agree.
        /// </summary>
        private List<(string, string)> paramDefs;
        /// <summary>
        /// Not set in the constructor, so it keeps the default 0, which is the position of the
        /// deviceConnectionStateText entry added first.
        /// </summary>
        private int deviceStateParamIndex;
        private int engineProgressParamIndex;
        private int tunerModeActiveStateParamIndex;
        private int deviceSyncStartedParamIndex;
        private int deviceSyncCompletedParamIndex;
        private int deviceOfflineSyncCompletedParamIndex;
        private int syncingDevicePresetsParamIndex;
        private int engineInterfaceConnectedToDeviceParamIndex;
        private int wirelessTransmitterNeedsUpdateParamIndex;
        private int retrievingDeviceAccessoryInfoParamIndex;
        private int deviceAccessoryInfoRetrievedParamIndex;
        private int wirelessTransmitterFirmwareUpdateCompletedParamIndex;
        /// <summary>
        /// Operation name for the tuner overlay. setParamValue compares the overlay's current name
        /// against it, so turning the tuner off hides only an overlay that this text put up.
        /// </summary>
        private static string blastShieldOperationTuner = "The application is unavailable when the amp is in tuner mode.";

        public MainContainer()
        {
            // Overwritten by one of the two branches below before it is used.
            connectedModel = (int)Model.Invalid;
            // Location of the pre-update preset backup; promptForPresetRestoreIfNeeded combines it
            // with the archive file name and extension.
            presetBackupTargetFolderPath = Path.Combine(Path.GetTempPath(), AppSpecificUtils.preFirmwareBackupTempFolderName);
            canShowG10TUpdateNotification = true;
            g10TNotificationLock = new object();
            canTransmitG10DataToServer = true;
            g10TServerTransmissionLock = new object();
            g10TManualVersionCheckLock = new object();
            // Empty fields mark the cache as not yet read; cachedG10TDataIsValid returns false for
            // this state and getWirelessModelName falls back to its default name.
            cachedWirelessAccessoryData = ("", "", "", "", "");
            paramDefs = new List<(string, string)>();
            guid = Guid.NewGuid().ToString();
            // These indices must match the order of the paramDefs.Add calls below: position 1 is
            // engineProgress, and the rest run in order up to 11 for the
            // transmitter-update-completed entry. Reordering either side breaks the paramID
            // matching in setParamValue.
            engineProgressParamIndex = 1;
            tunerModeActiveStateParamIndex = 2;
            deviceSyncStartedParamIndex = 3;
            deviceSyncCompletedParamIndex = 4;
            deviceOfflineSyncCompletedParamIndex = 5;
            syncingDevicePresetsParamIndex = 6;
            engineInterfaceConnectedToDeviceParamIndex = 7;
            wirelessTransmitterNeedsUpdateParamIndex = 8;
            retrievingDeviceAccessoryInfoParamIndex = 9;
            deviceAccessoryInfoRetrievedParamIndex = 10;
            wirelessTransmitterFirmwareUpdateCompletedParamIndex = 11;

            // Must run before any named XAML element such as theTopLevelControl, settingsImage or
            // editorContainer is touched below.
            InitializeComponent();

            // initialize connectedToTHRAcoustic
            if (EngineInterfaceUtils.isConnectedToDevice())
            {
                // With a device attached, the engine's ID decides the variant; otherwise the ID
                // saved by setParamValue on the last connection is used, so the UI opens in the
                // last amp's style.
                connectedModel = EngineInterfaceUtils.getConnectedDeviceID();
                isConnectedToTHRAcoustic = (int)Model.THRA == EngineInterfaceUtils.getConnectedDeviceID();
                isConnectedToTHRTM = (int)Model.THRTM == EngineInterfaceUtils.getConnectedDeviceID();
            }
            else
            {
                // Convert.ToInt32 turns a null property value into 0 and throws for text that is
                // not a number.
                connectedModel = Convert.ToInt32(AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyLastConnectedDeviceID));
                isConnectedToTHRAcoustic = (int)Model.THRA == connectedModel;
                isConnectedToTHRTM = (int)Model.THRTM == connectedModel;
            }

            // The same three-way branch picks the background, the overlay mode, the editor type
            // and the settings artwork; recreateUI repeats it, so changes to one copy must be made
            // to both.
            BrushConverter converter = new BrushConverter();

            if (isConnectedToTHRAcoustic)
            {
                theTopLevelControl.Background = (Brush)converter.ConvertFrom("#8D6A49");
            }
            else if (isConnectedToTHRTM)
            {
                theTopLevelControl.Background = (Brush)converter.ConvertFrom("#303030");
            }
            else
            {
                theTopLevelControl.Background = (Brush)converter.ConvertFrom("#f8e3c7");
            }

            theMainContainer.bringToFront();
            systemButton.bringToFront();

            // Built from the raw model ID, so an ID that is neither THRA nor THRTM is passed
            // through unchanged rather than mapped to Model.THR as recreateUI does.
            presetView = new PresetView(connectedModel);

            presetView.blastShieldInterface = this;
            presetViewContainer.Children.Add(presetView);

            // The overlay is created once, starts hidden, and is reused for tuner mode, device
            // sync, accessory retrieval and the show methods below.
            TitledWaitScreen blastShieldView = new TitledWaitScreen();

            if (isConnectedToTHRAcoustic)
            {
                blastShieldView.mainGrid.Background = (Brush)converter.ConvertFrom("#8D6A49");
                blastShieldView.setAcousticMode();
            }
            else if (isConnectedToTHRTM)
            {
                blastShieldView.mainGrid.Background = (Brush)converter.ConvertFrom("#303030");
                blastShieldView.setTMMode();
            }
            else
            {
                blastShieldView.mainGrid.Background = (Brush)converter.ConvertFrom("#f8e3c7");
                blastShieldView.setStandardMode();
            }

            // Both fields hold this same view: one is used for visibility and mode, the other for
            // configuration calls.
            blastShield = blastShieldView;
            blastShieldConfigurationInterface = blastShieldView;
            theTopLevelControl.Children.Add(blastShield);
            blastShield.Visibility = Visibility.Hidden;

            // Only one editor is created here; the other two fields stay null, which recreateUI
            // relies on when it tears down the non-null ones.
            if (isConnectedToTHRAcoustic)
            {
                editorViewAcoustic = new THREditorAcoustic(isConnectedToTHRAcoustic);
                editorViewAcoustic.blastShieldInterface = this;
                editorContainer.Children.Add(editorViewAcoustic);

                configureArtworkForTHRAcoustic();
            }
            else if (isConnectedToTHRTM)
            {
                editorViewTM = new THREditorTM(isConnectedToTHRAcoustic);
                editorViewTM.blastShieldInterface = this;
                editorContainer.Children.Add(editorViewTM);

                configureArtworkForTHRTM();
            }
            else
            {
                editorView = new THREditor(isConnectedToTHRAcoustic);
                editorView.blastShieldInterface = this;
                editorContainer.Children.Add(editorView);

                configureArtworkForTHRStandard();
            }    

            StatusBarContainer.bringToFront();
            blastShield.bringToFront();

            // The order of these Add calls fixes each entry's position; the index fields set above
            // must point at the matching entry.
            paramDefs.Add(("systemState", "deviceConnectionStateText"));
            paramDefs.Add(("systemState", "engineProgress"));
            paramDefs.Add(("systemState", "tunerModeActiveState"));
            paramDefs.Add(("systemState", "deviceSyncStarted"));
            paramDefs.Add(("systemState", "deviceSyncCompleted"));
            paramDefs.Add(("systemState", "deviceOfflineSyncCompleted"));
            paramDefs.Add(("systemState", "syncingDevicePresets"));
            paramDefs.Add(("systemState", "engineInterfaceConnectedToDevice"));
            paramDefs.Add(("systemState", "wirelessTransmitterNeedsUpdate"));
            paramDefs.Add(("systemState", "retrievingDeviceAccessoryInfo"));
            paramDefs.Add(("systemState", "deviceAccessoryInfoRetrieved"));
            paramDefs.Add(("systemState", "firmwareUpdateWirelessTransmitterUpdateCompleted"));
            // Registered last, once paramDefs and the UI are fully built, so nothing the server
            // may call afterwards sees a half-built container.
            ParamValueServer.Instance.register(this);
        }

        /// <summary>
        /// Points the settings icon at the Acoustic artwork; called from the constructor and
        /// recreateUI after the matching editor is added.
        /// </summary>
        public void configureArtworkForTHRAcoustic()
        {
            string graphicPath = "pack://application:,,,/Graphics/StatusBar/IconSettingsAcoustic.png";

            settingsImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(graphicPath));
        }

        /// <summary>
        /// Same as the Acoustic case but with the TM artwork.
        /// </summary>
        public void configureArtworkForTHRTM()
        {
            string graphicPath = "pack://application:,,,/Graphics/StatusBar/IconSettingsTM.png";

            settingsImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(graphicPath));
        }

        /// <summary>
        /// Same as the Acoustic case but with the standard artwork, used when neither variant flag
        /// is set.
        /// </summary>
        public void configureArtworkForTHRStandard()
        {
            string graphicPath = "pack://application:,,,/Graphics/StatusBar/IconSettings.png";

            settingsImage.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(graphicPath));
        }

        /// <summary>
        /// Rebuilds the editor area and preset view for the current variant flags; setParamValue
        /// queues it on the UI thread after the engine reports a model that disagrees with the
        /// flags. Every existing editor gets prepareForDestruction before being removed from its
        /// container, then the background, overlay mode, editor, artwork and preset view are
        /// created again for the new variant.
        /// </summary>
        public void recreateUI()
        {
            if (editorView != null)
            {
                editorView.prepareForDestruction();
                editorContainer.Children.Remove(editorView);
                editorView = null;
            }

            if (editorViewAcoustic != null)
            {
                editorViewAcoustic.prepareForDestruction();
                editorContainer.Children.Remove(editorViewAcoustic);
                editorViewAcoustic = null;
            }

            if (editorViewTM != null)
            {
                editorViewTM.prepareForDestruction();

                editorContainer.Children.Remove(editorViewTM);
                editorViewTM = null;
            }

            // presetView is not set to null here because it is reassigned unconditionally at the
            // end of this method.
            if (presetView != null)
            {
                presetView.prepareForDestruction();
                presetViewContainer.Children.Remove(presetView);
            }

            // Unlike the editors, the overlay is not recreated; only its mode is switched to the
            // new variant.
            BrushConverter converter = new BrushConverter();

            if (isConnectedToTHRAcoustic)
            {
                theTopLevelControl.Background = (Brush)converter.ConvertFrom("#8D6A49");
                blastShield.setAcousticMode();
            }
            else if (isConnectedToTHRTM)
            {
                theTopLevelControl.Background = (Brush)converter.ConvertFrom("#303030");          
                blastShield.setTMMode(); 
            }
            else
            {
                theTopLevelControl.Background = (Brush)converter.ConvertFrom("#f8e3c7");
                blastShield.setStandardMode();
            }

            // The field chosen here is the only editor left non-null after this method, matching
            // the state the constructor produces.
            if (isConnectedToTHRAcoustic)
            {
                editorViewAcoustic = new THREditorAcoustic(isConnectedToTHRAcoustic);
                editorViewAcoustic.blastShieldInterface = this;
                editorContainer.Children.Add(editorViewAcoustic);

                configureArtworkForTHRAcoustic();
            }
            else if (isConnectedToTHRTM)
            {
                editorViewTM = new THREditorTM(isConnectedToTHRAcoustic);
                editorViewTM.blastShieldInterface = this;
                editorContainer.Children.Add(editorViewTM);

                configureArtworkForTHRTM();
            }
            else
            {
                editorView = new THREditor(isConnectedToTHRAcoustic);
                editorView.blastShieldInterface = this;
                editorContainer.Children.Add(editorView);

                configureArtworkForTHRStandard();
            }

            // recreate preset view
            if (isConnectedToTHRAcoustic)
                presetView = new PresetView((int)Model.THRA);
            else if (isConnectedToTHRTM)
                presetView = new PresetView((int)Model.THRTM);
            else
                presetView = new PresetView((int)Model.THR);

            // Each new preset view is wired to this container before being added, as in the
            // constructor, so its overlay requests reach the shared overlay.
            presetView.blastShieldInterface = this;
            presetViewContainer.Children.Add(presetView);
        }

        /// <summary>
        /// Shows the text in the Notifier panel and fades the panel's opacity from 1 to 0 over
        /// fadeInOutSeconds with an exponential ease, then hides it. For example, 2.0 gives a
        /// two-second fade. It touches UI elements directly, so it must run on the UI thread; the
        /// one-argument overload queues it there.
        /// </summary>
        public void reportStatus(string status, double fadeInOutSeconds)
        {
            Notifier.bringToFront();
            Notifier.Visibility = Visibility.Visible;
            MomentaryStatusText.Content = status;
            DoubleAnimation animation = new DoubleAnimation();
            ExponentialEase easingFunction = new ExponentialEase();
            animation.EasingFunction = easingFunction;
            animation.From = 1.0;
            animation.To = 0.0;
            animation.Duration = new Duration(TimeSpan.FromSeconds(fadeInOutSeconds));
            animation.AutoReverse = false;

            Storyboard storyboard = new Storyboard();
            // Targeting by name needs a name scope, which is why the storyboard is begun with this
            // control as its containing object.
            Storyboard.SetTargetName(animation, Notifier.Name);
            Storyboard.SetTargetProperty(animation, new PropertyPath(Grid.OpacityProperty));
            storyboard.Children.Add(animation);
            // Each call builds a new storyboard; without this handler the panel would stay Visible
            // at opacity 0 after the fade.
            storyboard.Completed += statusReportCompleted;
            storyboard.Begin(this);
        }

        private void statusReportCompleted(object sender, EventArgs e)
        {
            Notifier.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// Clicking the background moves keyboard focus to the connection button, taking it from
        /// whichever control had it.
        /// </summary>
        private void onMouseDown(object sender, MouseEventArgs e)
        {
            deviceConnectionButton.Focus();
        }

        private void onStatusBarMouseDown(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// Key presses are forwarded to the preset view only; the editors receive nothing from
        /// here.
        /// </summary>
        public void handleKeyEvent(KeyEventArgs e)
        {
            presetView.handleKeyEvent(e);
        }

        /// <summary>
        /// Opens the modeless system dialog unless one is already open; systemViewIsClosing clears
        /// the field when it closes, which allows another to open.
        /// </summary>
        private void onSystemButtonClick(object sender, RoutedEventArgs e)
        {
            if (systemDialog == null)
            {
                systemDialog = new THRSystemDialog(this);
                systemDialog.Owner = Window.GetWindow(this);
                systemDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                systemDialog.Show();
            }
        }

        /// <summary>
        /// Modal: ShowDialog blocks until the options dialog is closed, and nothing reads its
        /// result.
        /// </summary>
        private void onOptionsButtonClick(object sender, RoutedEventArgs e)
        {
            THROptionsDialog optionsDialog = new THROptionsDialog();
            optionsDialog.Owner = Window.GetWindow(this);
            optionsDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            optionsDialog.ShowDialog();
        }

        /// <summary>
        /// Modal like the options dialog, owned by this control's window and centered on it.
        /// </summary>
        private void onAboutButtonClick(object sender, RoutedEventArgs e)
        {
            AboutDialog aboutDialog = new AboutDialog();
            aboutDialog.Owner = Window.GetWindow(this);
            aboutDialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            aboutDialog.ShowDialog();
        }

        private void onMidiMouseDown(object sender, MouseButtonEventArgs mouseEventArgs)
        {
        }

        private void updateDeviceConnectionLabel(string status)
        {
            Application.Current.Dispatcher.BeginInvoke(
                (Action)(() =>
                {

                })
            );
        }

        /// <summary>
        /// Connected: removes the pulsing animation and shows the variant's USB icon. Disconnected:
        /// sets the icon and starts, or restarts, an endless pulse of its opacity from 1.0 down to
        /// 0.4 and back, one second each way, with a quadratic ease.
        /// </summary>
        private void updateDeviceConnectionStateUI(bool connectedToDevice)
        {
            if (connectedToDevice)
            {
                if (usbIconAnimationStoryboard != null)
                {
                    // Removing the storyboard drops its animated value, so the icon returns to its
                    // base opacity of 1.0.
                    usbIconAnimationStoryboard.Remove();
                    usbIconAnimationStoryboard = null;
                }

                if (isConnectedToTHRAcoustic)
                {
                    string graphicPath = "pack://application:,,,/Graphics/StatusBar/IconConnectionUSB_onAcoustic.png";
                    USBIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(graphicPath));
                }
                else if (isConnectedToTHRTM)
                {
                    string graphicPath = "pack://application:,,,/Graphics/StatusBar/IconConnectionUSB_onTM@2x.png";
                    USBIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(graphicPath));
                }
                else
                {
                    string graphicPath = "pack://application:,,,/Graphics/StatusBar/IconConnectionUSB_on@2x.png";
                    USBIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(graphicPath));
                }
            }
            else
            {
                if (isConnectedToTHRAcoustic)
                {
                    string graphicPath = "pack://application:,,,/Graphics/StatusBar/IconConnectionUSB_onAcoustic.png";
                    USBIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(graphicPath));
                }
                else if (isConnectedToTHRTM)
                {
                    string graphicPath = "pack://application:,,,/Graphics/StatusBar/IconConnectionUSB_onTM@2x.png";
                    USBIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(graphicPath));
                }
                else
                {
                    string graphicPath = "pack://application:,,,/Graphics/StatusBar/IconConnectionUSB_on@2x.png";
                    USBIcon.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(graphicPath));
                }

                // The storyboard is created only once and kept in usbIconAnimationStoryboard;
                // later disconnects restart the stored one.
                if (usbIconAnimationStoryboard == null)
                {
                    DoubleAnimation animation = new DoubleAnimation();
                    animation.To = 0.4;
                    animation.Duration = TimeSpan.FromMilliseconds(1000);
                    animation.AutoReverse = true;
                    animation.RepeatBehavior = RepeatBehavior.Forever;
                    QuadraticEase easingFunction = new QuadraticEase();
                    animation.EasingFunction = easingFunction;

                    Storyboard storyboard = new Storyboard();
                    storyboard.Children.Add(animation);
                    // Base value the pulse starts from and that the icon shows again once the
                    // storyboard is removed.
                    USBIcon.Opacity = 1.0;

                    Storyboard.SetTarget(storyboard, USBIcon);
                    Storyboard.SetTargetProperty(storyboard, new PropertyPath(Grid.OpacityProperty));

                    usbIconAnimationStoryboard = storyboard;
                    storyboard.Begin();
                    storyboard.Completed += (sender, e) => {
                        USBIcon.Opacity = 1.0;
                    };
                }
                else
                {
                    // Begin on the stored storyboard restarts the pulse from the beginning.
                    usbIconAnimationStoryboard.Begin();
                }
            }
        }

        /// <summary>
        /// Shows the wait overlay in manual progress mode, later advanced by engineProgress values
        /// through setPercentComplete, or in infinite mode. It is queued on the dispatcher, so it
        /// can be called from any thread and returns before the overlay appears.
        /// </summary>
        public void showBlastShield(string operationName, bool isEngineProgressive)
        {
            Application.Current.Dispatcher.BeginInvoke(
                (Action)(() =>
                {
                    blastShield.Visibility = Visibility.Visible;

                    if (isEngineProgressive)
                    {
                        blastShieldConfigurationInterface.configureForManualProgressMode(operationName);
                    }
                    else
                    {
                        blastShieldConfigurationInterface.configureForInfiniteMode(operationName);
                    }
                })
            );
        }

        /// <summary>
        /// Shows the overlay with a countdown from timeRemaining, passing generateProgressValues
        /// through to the overlay; it is queued like showBlastShield.
        /// </summary>
        public void showBlastShieldWithCountdown(double timeRemaining, string operationName, bool generateProgressValues)
        {
            Application.Current.Dispatcher.BeginInvoke(
                (Action)(() =>
                {
                    blastShield.Visibility = Visibility.Visible;
                    blastShieldConfigurationInterface.configureForAutoCountdown(operationName, timeRemaining, generateProgressValues);
                })
            );
        }

        /// <summary>
        /// Hides and cancels the overlay through the dispatcher queue, so the most recently queued
        /// show or hide wins: a show queued before this runs first and is then hidden.
        /// </summary>
        public void hideBlastShield()
        {
            Application.Current.Dispatcher.BeginInvoke(
                (Action)(() =>
                {
                    blastShield.Visibility = Visibility.Hidden;
                    blastShieldConfigurationInterface.cancel();
                })
            );
        }

        /// <summary>
        /// Callable from any thread: it queues the two-argument overload with a fade of 2.0
        /// seconds.
        /// </summary>
        public void reportStatus(string status)
        {
            Application.Current.Dispatcher.BeginInvoke(
                (Action)(() =>
                {
                    reportStatus(status, 2.0);
                })
            );
        }

        /// <summary>
        /// Runs post-connection work on the UI thread. The first call after a connection offers a
        /// preset restore, restores the auto power-off setting and may offer an amp firmware
        /// update. The transmitter check runs unless that amp update was just accepted, and later
        /// calls, with the flag already set, reach it every time because the local stays false.
        /// </summary>
        private void processPostDeviceConnection()
        {
            Application.Current.Dispatcher.BeginInvoke(
                (Action)(() =>
                {
                    bool presetRestoreDialogOrAmpUpdateIsShowing = false;

                    if (!postDeviceConnectionProcessingCompleted)
                    {
                        // Set before the modal prompts, because ShowDialog pumps the dispatcher
                        // and a second queued call could otherwise start the same pass again.
                        postDeviceConnectionProcessingCompleted = true;

                        promptForPresetRestoreIfNeeded();
                        restoreAutoPowerOffSettingAfterUpdate();
                        // True only when the user started an amp update, which also clears
                        // postDeviceConnectionProcessingCompleted, so the whole pass runs again on
                        // the next call.
                        presetRestoreDialogOrAmpUpdateIsShowing = checkFirmwareVersionAndOfferUpdateIfNeeded();
                    }

                    if (!presetRestoreDialogOrAmpUpdateIsShowing)
                    {
                        checkG10TFirmwareVersionAndOfferUpdateIfNeeded();
                    }
                })
            );
        }

        /// <summary>
        /// When the stored update flag is set, turns the amp's autoPowerOff parameter off once and
        /// clears the flag, so later connections leave the setting alone. The property must hold a
        /// bool, because the cast throws for anything else, including null.
        /// </summary>
        public void restoreAutoPowerOffSettingAfterUpdate()
        {
            if ((bool)AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyUpdateFromNoPowerOffVersion))
            {
                ParamValueServer.Instance.setBoolParamValue("systemState", "autoPowerOff", false);
                AppProperties.Instance.setAppProperty(AppProperties.appPropertyKeyUpdateFromNoPowerOffVersion, false);
            }
        }

        /// <summary>
        /// Offers to restore the preset archive saved in the temp folder. Accepting sends the
        /// archive path to the engine; on success the folder is deleted, on failure it is kept, so
        /// the prompt returns on a later connection. Choosing Delete Backup removes the folder and
        /// discards the presets.
        /// </summary>
        public void promptForPresetRestoreIfNeeded()
        {
            // check to see whether the temp folder exists
            // if it does, prompt the user for whether or not to restore the presets to the device
            // if the user responds in the affirmative, restore the presets
            //
            string preFirmwareBackupFilePath = System.IO.Path.Combine(presetBackupTargetFolderPath, AppSpecificUtils.preFirmwareBackupFileName + AppSpecificUtils.archiveFileExtension);

            // Only the archive file counts: a folder without it gives no prompt and is left
            // untouched.
            if (File.Exists(preFirmwareBackupFilePath))
            {
                string captionText = "Preset Restore";
                string informationalText = "THR Remote has an automatic preset backup that was recently created from a THR amp. Would you like to restore those presets to the connected THR amp, or delete the preset backup?";
                MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;

                DoNotShowAgainableMessageBox dialog = new DoNotShowAgainableMessageBox(Brushes.Black,
                                                                                       captionText,
                                                                                       informationalText,
                                                                                       "Restore Presets",
                                                                                       "", // no "stop notifying me" checkbox
                                                                                       "", // no persisted user preference this dialog is for
                                                                                       350.0,
                                                                                       170.0,
                                                                                       true,
                                                                                       "Delete Backup",
                                                                                       false);

                dialog.Owner = Window.GetWindow(mainWindow.getMainContainer());
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dialog.ShowDialog();

                if (dialog.DialogResult.Value)
                {
                    // restore the preset backup to the device
                    EngineInterfaceError error = ParamValueServer.Instance.setStringParamValue("deviceCommand", "restoreDeviceWithArchiveFromPath", preFirmwareBackupFilePath);

                    if (error != EngineInterfaceError.success)
                    {
                        MessageBox.Show("Failed to restore the presets. Please quit THR Remote and then launch it again.", "Device restore Failure");
                    }
                    else
                    {
                        // Deleting the folder with its contents removes the archive, so
                        // File.Exists fails next time and the prompt does not return.
                        Directory.Delete(presetBackupTargetFolderPath, true); // true means 'delete subfolders and files'

                        MessageBox.Show("The presets were successfully restored to your THR amp.", "Restore Success");
                    }
                }
                else
                {
                    // delete the temp folder
                    Directory.Delete(presetBackupTargetFolderPath, true);
                }
            }
        }

        /// <summary>
        /// Maps the cached model ID in Item3 to a display name. If Item3 does not parse, or matches
        /// neither listed model, the default set at the top is returned; the empty startup cache,
        /// for example, gives the default.
        /// </summary>
        private string getWirelessModelName()
        {
            int wirelessTransmitterModelID;
            string wirelessModelName = "Relay G10";

            if (Int32.TryParse(cachedWirelessAccessoryData.Item3, out wirelessTransmitterModelID))
            {
                if ((int)SELRIRIOModel.relayG10II == wirelessTransmitterModelID)
                {
                    wirelessModelName = "Relay G10 II";
                }
                else if ((int)SELRIRIOModel.YW10T == wirelessTransmitterModelID)
                {
                    wirelessModelName = "YW10T";
                }
                else
                {
                    wirelessModelName = "Relay G10";
                }
            }

            return wirelessModelName;
        }

        /// <summary>
        /// Non-critical transmitter update prompt. The lock makes the test and clear of
        /// canShowG10TUpdateNotification atomic, so when several callers arrive only the first
        /// shows a message box. On Yes it opens a new system dialog, starts the update for the
        /// cached model ID with false as the second argument, and flags the safe-to-unplug message
        /// for the next connection.
        /// </summary>
        public void promptUserForAutoG10TFirmwareUpdate()
        {
            bool performPromptForAutoG10TFirmwareUpdate = false;

            lock (g10TNotificationLock)
            {
                if (canShowG10TUpdateNotification)
                {
                    canShowG10TUpdateNotification = false;
                    performPromptForAutoG10TFirmwareUpdate = true;
                }
            }

            if (!performPromptForAutoG10TFirmwareUpdate)
                return;

            canShowG10TUpdateNotification = false;
            int wirelessTransmitterModelID;

            // If Item3 is not numeric no prompt appears, yet the gate stays closed until a
            // disconnect, update state 0 or the delay timer opens it again.
            if (Int32.TryParse(cachedWirelessAccessoryData.Item3, out wirelessTransmitterModelID))
            {
                string wirelessModelName = getWirelessModelName();

                MessageBoxResult result = MessageBox.Show("Your " + wirelessModelName + " Transmitter can be updated. Would you like to update it now?", "Update Available", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

                if (result == MessageBoxResult.Yes)
                {
                    // A new dialog is created even if one is already open, and the stored
                    // reference is replaced.
                    systemDialog = new THRSystemDialog(this);
                    systemDialog.Owner = Window.GetWindow(this);
                    systemDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    systemDialog.Show();
                    systemDialog.triggerG10TFirmwareUpdate(wirelessTransmitterModelID, false);
                    didPerformNonCriticalUpdate = true;
                }
            }
        }

        /// <summary>
        /// Critical transmitter update prompt, using the same one-shot gate. Accepting hides the
        /// main view behind the agreement overlay, whose buttons continue in acceptButtonPressed or
        /// declineButtonPressed. Refusing opens the gate again about one second later and warns
        /// that the transmitter will not be charged until it is updated.
        /// </summary>
        public void promptUserForCriticalG10TFirmwareUpdate()
        {
            bool performPromptForCriticalG10TFirmwareUpdate = false;

            lock (g10TNotificationLock)
            {
                if (canShowG10TUpdateNotification)
                {
                    canShowG10TUpdateNotification = false;
                    performPromptForCriticalG10TFirmwareUpdate = true;
                }
            }

            if (!performPromptForCriticalG10TFirmwareUpdate)
                return;

            canShowG10TUpdateNotification = false;
            // The window is owned by the main container's window, so it centers over it and blocks
            // it while open.
            MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;

            G10TUpdateNotificationWindow notificationWindow = new G10TUpdateNotificationWindow();
            notificationWindow.Owner = Window.GetWindow(mainWindow.getMainContainer());
            notificationWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            notificationWindow.ShowDialog();

            if (notificationWindow.DialogResult.Value)
            {
                g10DataTransmissionAcceptanceView = new AcceptanceView("", MainApplication.Properties.Resources.g10tagreement, "");
                g10DataTransmissionAcceptanceView.acceptButton.PreviewMouseDown += acceptButtonPressed;
                g10DataTransmissionAcceptanceView.declineButton.PreviewMouseDown += declineButtonPressed;

                // The main container is hidden rather than removed, so both agreement handlers
                // only need to make it visible again.
                theMainContainer.Visibility = Visibility.Hidden;
                theTopLevelControl.Children.Add(g10DataTransmissionAcceptanceView);
            }
            else
            {
                // user doesn't want to update right now, so cancel for a little while before enabling this check again
                enableG10UpdateNotificationsDelayed();
                MessageBox.Show("THR will not charge your Relay G10 Transmitter until the update is performed. To perform the update, remove your Relay G10 Transmitter from your THR amp and then attach it again.", "Warning");
            }
        }

        /// <summary>
        /// Compares the amp's flash firmware with the variant's bundled and minimum-updatable
        /// versions and offers an update only when min &lt;= flash &lt; bundled. With min 3 and
        /// bundled 7, flash 5 is offered, flash 7 is already current and flash 2 is below the
        /// minimum. Returns true only when the user starts the update.
        /// </summary>
        private bool checkFirmwareVersionAndOfferUpdateIfNeeded()
        {
            int flashFirmwareVersion = EngineInterfaceUtils.getConnectedDeviceFlashFirmwareVersion();
            int minFirmwareVersionSupportingUpdate = 0;
            int bundledFirmwareVersion = 0;

            if (isConnectedToTHRAcoustic)
            {
                minFirmwareVersionSupportingUpdate = AppSpecificUtils.minFirmwareVersionSupportingUpdateTHRAcoustic;
                bundledFirmwareVersion = AppSpecificUtils.bundledFirmwareVersionTHRAcoustic;
            }
            else if (isConnectedToTHRTM)
            {
                minFirmwareVersionSupportingUpdate = AppSpecificUtils.minFirmwareVersionSupportingUpdateTHRTM;
                bundledFirmwareVersion = AppSpecificUtils.bundledFirmwareVersionTHRTM;
            }
            else
            {
                minFirmwareVersionSupportingUpdate = AppSpecificUtils.minFirmwareVersionSupportingUpdate;
                bundledFirmwareVersion = AppSpecificUtils.bundledFirmwareVersion;
            }

            // check minimum firmware version
            if ((flashFirmwareVersion < bundledFirmwareVersion) && (flashFirmwareVersion >= minFirmwareVersionSupportingUpdate))
            {
                string informationalText = "Your THR amp's firmware can be updated. Would you like to update it now?";
                MainWindow mainWindow = (MainWindow)Application.Current.MainWindow;

                DoNotShowAgainableMessageBox dialog = new DoNotShowAgainableMessageBox(Brushes.Black,
                                                                                       "THR Amp Update Available",
                                                                                       informationalText,
                                                                                       "Start Update",
                                                                                       "Stop notifying of amp updates",
                                                                                       AppProperties.appPropertyKeyOfferFirmwareUpdate,
                                                                                       350.0,
                                                                                       145.0,
                                                                                       true,
                                                                                       "No",
                                                                                       false);

                dialog.Owner = Window.GetWindow(mainWindow.getMainContainer());
                dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                dialog.ShowDialog();

                if (dialog.DialogResult.Value)
                {
                    // Reuses an open system dialog or opens one first, then starts the amp update
                    // in either case.
                    if (systemDialog == null)
                    {
                        systemDialog = new THRSystemDialog(this);
                        systemDialog.Owner = Window.GetWindow(this);
                        systemDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        systemDialog.Show();
                        systemDialog.triggerFirmwareUpdate();
                    }
                    else
                    {
                        systemDialog.triggerFirmwareUpdate();
                    }

                    // Clearing the flag makes the whole post-connection pass run again on the next
                    // call of processPostDeviceConnection.
                    postDeviceConnectionProcessingCompleted = false;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Runs the transmitter checks only when the amp firmware is at least the variant's
        /// minimum. Update state 1 shows the critical prompt; state 2 sends any saved update record
        /// or, if the prompt gate is open, starts the one-time manual version check. Every path
        /// returns false.
        /// </summary>
        private bool checkG10TFirmwareVersionAndOfferUpdateIfNeeded()
        {
            int minFirmwareVersionSupportingG10TUpdate = 0;

            if (isConnectedToTHRAcoustic)
                minFirmwareVersionSupportingG10TUpdate = AppSpecificUtils.minFirmwareVersionSupportingG10TUpdateTHRAcoustic;
            else if (isConnectedToTHRTM)
                minFirmwareVersionSupportingG10TUpdate = AppSpecificUtils.minFirmwareVersionSupportingG10TUpdateTHRTM;
            else
                minFirmwareVersionSupportingG10TUpdate = AppSpecificUtils.minFirmwareVersionSupportingG10TUpdate;
       
            // check minimum firmware version
            if (EngineInterfaceUtils.getConnectedDeviceFlashFirmwareVersion() >= minFirmwareVersionSupportingG10TUpdate)
            {
                // Read directly from the parameter server as an int; values other than 1 and 2 do
                // nothing here.
                int needsUpdate = ParamValueServer.Instance.getIntParamValue("systemState", "wirelessTransmitterNeedsUpdate");

                if (1 == needsUpdate)
                {
                    promptUserForCriticalG10TFirmwareUpdate();
                }
                else if (2 == needsUpdate)
                {
                    if (wirelessUpdateInfoIsWaitingForTransfer())
                    {
                        transmitWirelessUpdateInfoIfNeeded();
                    }
                    else if (!didTransmitUpdateInfoForLatestG10TUpdate && canShowG10TUpdateNotification)
                    {
                        doManualG10TVersionCheckAndPromptForUpdateIfNeeded();
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Shown when the manual check got incomplete accessory data. The rescue window lets the
        /// user pick the transmitter model, and each of the three choices starts an update with
        /// true as the second argument for that model. Any other choice, or closing the window,
        /// does nothing further.
        /// </summary>
        public void promptUserForFailedG10TDetected()
        {
            MessageBoxResult result = MessageBox.Show("THR Remote was unable to gather information from your G10 Transmitter. To resolve this issue, THR Remote must update your G10 Transmitter’s firmware. Would you like to proceed?", "Relay G10 Transmitter Error", MessageBoxButton.YesNo, MessageBoxImage.Exclamation);

            if (result == MessageBoxResult.Yes)
            {
                G10TRescueUpdateWindow rescueWindow = new G10TRescueUpdateWindow();
                rescueWindow.Owner = Window.GetWindow(this);
                rescueWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                rescueWindow.ShowDialog();

                switch (rescueWindow.userChoice)
                { 
                    case G10TRescueUpdateWindow.G10TChoice.g10T:
                        systemDialog = new THRSystemDialog(this);
                        systemDialog.Owner = Window.GetWindow(this);
                        systemDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        systemDialog.Show();
                        systemDialog.triggerG10TFirmwareUpdate((int)SELRIRIOModel.relayG10, true);
                        didPerformNonCriticalUpdate = true;
                        break;
                    case G10TRescueUpdateWindow.G10TChoice.g10TII:
                        systemDialog = new THRSystemDialog(this);
                        systemDialog.Owner = Window.GetWindow(this);
                        systemDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        systemDialog.Show();
                        systemDialog.triggerG10TFirmwareUpdate((int)SELRIRIOModel.relayG10II, true);
                        didPerformNonCriticalUpdate = true;
                        break;
                    case G10TRescueUpdateWindow.G10TChoice.yW10T:
                        systemDialog = new THRSystemDialog(this);
                        systemDialog.Owner = Window.GetWindow(this);
                        systemDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        systemDialog.Show();
                        systemDialog.triggerG10TFirmwareUpdate((int)SELRIRIOModel.YW10T, true);
                        didPerformNonCriticalUpdate = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Opens the prompt gate again about one second later. The timer has AutoReset set, but the
        /// handler disposes it on its first tick, so it fires only once; System.Timers.Timer raises
        /// Elapsed on a thread-pool thread.
        /// </summary>
        private void enableG10UpdateNotificationsDelayed()
        {
            var NotificationEnablingTimer = new System.Timers.Timer(1000.0);
            NotificationEnablingTimer.AutoReset = true;
            NotificationEnablingTimer.Elapsed += enableG10UpdateNotifications;
            NotificationEnablingTimer.Start();
        }

        private void enableG10UpdateNotifications(Object source, ElapsedEventArgs e)
        {
            ((System.Timers.Timer)source).Dispose();
            canShowG10TUpdateNotification = true;
        }

        /// <summary>
        /// The forced-update entry points each open a new system dialog, replace any stored
        /// reference, and start the update at once.
        /// </summary>
        public void performForcedAmpUpdateNormalMode()
        {
            systemDialog = new THRSystemDialog(this);
            systemDialog.Owner = Window.GetWindow(this);
            systemDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            systemDialog.Show();
            systemDialog.triggerFirmwareUpdate();
        }

        /// <summary>
        /// Forced transmitter updates pass true as the second argument and set
        /// didPerformNonCriticalUpdate, so the safe-to-unplug message appears after the next
        /// connection.
        /// </summary>
        public void performForcedG10TUpdateNormalMode()
        {
            systemDialog = new THRSystemDialog(this);
            systemDialog.Owner = Window.GetWindow(this);
            systemDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            systemDialog.Show();
            systemDialog.triggerG10TFirmwareUpdate((int)SELRIRIOModel.relayG10, true);
            didPerformNonCriticalUpdate = true;
        }

        public void performForcedG10TIIUpdateNormalMode()
        {
            systemDialog = new THRSystemDialog(this);
            systemDialog.Owner = Window.GetWindow(this);
            systemDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            systemDialog.Show();
            systemDialog.triggerG10TFirmwareUpdate((int)SELRIRIOModel.relayG10II, true);
            didPerformNonCriticalUpdate = true;
        }

        public void performForcedYW10TUpdateNormalMode()
        {
            systemDialog = new THRSystemDialog(this);
            systemDialog.Owner = Window.GetWindow(this);
            systemDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            systemDialog.Show();
            systemDialog.triggerG10TFirmwareUpdate((int)SELRIRIOModel.YW10T, true);
            didPerformNonCriticalUpdate = true;
        }   

        /// <summary>
        /// Reads the transmitter's data on a background thread and decides which prompt the next
        /// connection shows. Complete data is compared with the bundled firmware for its model:
        /// with Item3 matching YW10T, Item5 "3" and a bundled version of 4, the non-critical flag
        /// is set. Incomplete data sets the rescue flag. Device communication is then restarted,
        /// and the connection report that follows is where the flags are read.
        /// </summary>
        private void doManualG10TVersionCheckAndPromptForUpdateIfNeeded()
        {
            // only do one manual version check during any given setting of the "don't notify until unplugged" notification-preventing value
            bool performManualG10TVersionCheckAndPromptForUpdateIfNeeded = false;

            lock (g10TManualVersionCheckLock)
            {
                // The test and set happen under g10TManualVersionCheckLock, so two concurrent
                // callers cannot both start a read thread.
                if (!didPerformManualG10TVersionCheck)
                {
                    didPerformManualG10TVersionCheck = true;
                    performManualG10TVersionCheckAndPromptForUpdateIfNeeded = true;
                }
            }

            if (!performManualG10TVersionCheckAndPromptForUpdateIfNeeded)
                return;

            // The read runs off the UI thread; nothing in it touches UI elements, and the prompts
            // run later from the dispatcher.
            new Thread(() =>
            {
                // Replaces the shared cache that getWirelessModelName and
                // promptUserForAutoG10TFirmwareUpdate read later.
                cachedWirelessAccessoryData = EngineInterfaceUtils.getWirelessAccessoryData();

                if (cachedG10TDataIsValid())
                {
                    int transmitterFirmwareAsInt;
                    int modelAsInt;

                    // Both the firmware version and the model must parse as integers; if either
                    // does not, neither flag is set.
                    if (!String.IsNullOrEmpty(cachedWirelessAccessoryData.Item5) && Int32.TryParse(cachedWirelessAccessoryData.Item5, out transmitterFirmwareAsInt) &&
                        Int32.TryParse(cachedWirelessAccessoryData.Item3, out modelAsInt))
                    {
                        if ((int)SELRIRIOModel.YW10T == modelAsInt)
                        {
                            if (transmitterFirmwareAsInt < AppSpecificUtils.bundledYW10TFirmwareVersion)
                            {
                                shouldPromptForNonCriticalUpdate = true;
                            }
                        }
                        else if ((int)SELRIRIOModel.relayG10II == modelAsInt)
                        {
                            if (transmitterFirmwareAsInt < AppSpecificUtils.bundledG10T2FirmwareVersion)
                            {
                                shouldPromptForNonCriticalUpdate = true;
                            }
                        }
                        else if (transmitterFirmwareAsInt < AppSpecificUtils.bundledG10TFirmwareVersion)
                        {
                            shouldPromptForNonCriticalUpdate = true;
                        }
                    }
                }
                else
                {
                    shouldPromptForG10TRescueUpdate = true;
                }

                // Sent whether or not an update is needed; the connection report after the restart
                // reaches the flag checks in setParamValue.
                ParamValueServer.Instance.setStringParamValue("deviceCommand", "restartDeviceCommunication", "");
            }).Start();
        }

        /// <summary>
        /// True only when all five cached fields are non-empty; the reset state is therefore
        /// invalid.
        /// </summary>
        private bool cachedG10TDataIsValid()
        {
            if (!String.IsNullOrEmpty(cachedWirelessAccessoryData.Item1) &&
                !String.IsNullOrEmpty(cachedWirelessAccessoryData.Item2) &&
                !String.IsNullOrEmpty(cachedWirelessAccessoryData.Item3) &&
                !String.IsNullOrEmpty(cachedWirelessAccessoryData.Item4) &&
                !String.IsNullOrEmpty(cachedWirelessAccessoryData.Item5))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Returns the cache to the empty state that cachedG10TDataIsValid rejects.
        /// </summary>
        private void clearCachedG10TData()
        {
            cachedWirelessAccessoryData = ("", "", "", "", "");
        }

        /// <summary>
        /// Blanks the five stored update-record properties and saves them; blank values are what
        /// wirelessUpdateInfoIsWaitingForTransfer reads as nothing to send.
        /// </summary>
        private void clearAppPropertiesWirelessAccessoryData()
        {
            AppProperties.Instance.setAppProperty(AppProperties.appPropertyWirelessTransmitterFirmwareInstallDate, "");
            AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessReceiverUniqueID, "");
            AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterUniqueID, "");
            AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterMidiID, "");
            AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterPreUpdateFirmwareVersion, "");
            AppProperties.Instance.savePropertiesToDisk();
        }

        /// <summary>
        /// A saved update record exists only when all five properties are non-empty strings; a
        /// missing property, a non-string or an empty value means nothing waits to be sent.
        /// acceptButtonPressed writes these values before the critical update starts.
        /// </summary>
        private bool wirelessUpdateInfoIsWaitingForTransfer()
        {
            object date = AppProperties.Instance.getAppProperty(AppProperties.appPropertyWirelessTransmitterFirmwareInstallDate);
            object receiverID = AppProperties.Instance.getAppProperty(AppProperties.appPropertyLastUpdateWirelessReceiverUniqueID);
            object transmitterID = AppProperties.Instance.getAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterUniqueID);
            object transmitterMidiID = AppProperties.Instance.getAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterMidiID);
            object transmitterPreUpdateVersion = AppProperties.Instance.getAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterPreUpdateFirmwareVersion);

            if ((date is string) && (receiverID is string) && (transmitterID is string) && (transmitterMidiID is string) && (transmitterPreUpdateVersion is string))
            {
                string dateAsString = date as string;
                string receiverIDAsString = receiverID as string;
                string transmitterIDAsString = transmitterID as string;
                string transmitterMidiIDAsString = transmitterMidiID as string;
                string transmitterPreUpdateVersionAsString = transmitterPreUpdateVersion as string;

                if (!String.IsNullOrEmpty(dateAsString) && !String.IsNullOrEmpty(receiverIDAsString) && !String.IsNullOrEmpty(transmitterIDAsString) && 
                    !String.IsNullOrEmpty(transmitterMidiIDAsString) && !String.IsNullOrEmpty(transmitterPreUpdateVersionAsString))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// On a background thread, sends the saved update record to the server once the transmitter
        /// reports a changed firmware version. It re-checks the record, takes the one-time
        /// canTransmitG10DataToServer gate, reads the transmitter again and posts only when Item4
        /// differs from the saved pre-update version. Success clears the record; failure keeps it.
        /// Every path past the gate restarts device communication.
        /// </summary>
        private void transmitWirelessUpdateInfoIfNeeded()
        {
            new Thread(() =>
            {
                object date = AppProperties.Instance.getAppProperty(AppProperties.appPropertyWirelessTransmitterFirmwareInstallDate);
                object receiverID = AppProperties.Instance.getAppProperty(AppProperties.appPropertyLastUpdateWirelessReceiverUniqueID);
                object transmitterID = AppProperties.Instance.getAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterUniqueID);
                object transmitterMidiID = AppProperties.Instance.getAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterMidiID);
                object transmitterPreUpdateVersion = AppProperties.Instance.getAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterPreUpdateFirmwareVersion);

                // Repeated on this thread because the record may have changed since the caller
                // checked it.
                if ((date is string) && (receiverID is string) && (transmitterID is string) && (transmitterMidiID is string) && (transmitterPreUpdateVersion is string))
                {
                    string dateAsString = date as string;
                    string receiverIDAsString = receiverID as string;
                    string transmitterIDAsString = transmitterID as string;
                    string transmitterMidiIDAsString = transmitterMidiID as string;
                    string transmitterPreUpdateVersionAsString = transmitterPreUpdateVersion as string;

                    if (!String.IsNullOrEmpty(dateAsString) && !String.IsNullOrEmpty(receiverIDAsString) && !String.IsNullOrEmpty(transmitterIDAsString) && 
                        !String.IsNullOrEmpty(transmitterMidiIDAsString) && !String.IsNullOrEmpty(transmitterPreUpdateVersionAsString))
                    {
                        // semaphore to avoid multiple transmission attempts - since this method can be called if the transmitterNeedsUpdate flag is set and we're notified, 
                        // and it's also called elsewhere until the data transfer is completely successful
                        bool okToTransmit = false;

                        // Whichever caller clears the flag under the lock is the only one to
                        // transmit until update state 0 reopens it.
                        lock (g10TServerTransmissionLock)
                        {
                            if (canTransmitG10DataToServer)
                            {
                                canTransmitG10DataToServer = false;
                                okToTransmit = true;
                            }
                        }

                        // A caller that loses the gate returns without restarting device
                        // communication.
                        if (!okToTransmit)
                            return;

                        (string, string, string, string, string) wirelessUpdateResult = EngineInterfaceUtils.getWirelessAccessoryData();

                        // with TNG G10, we need to avoid writing this zeroed data to ralleria servers
                        if (!String.IsNullOrEmpty(wirelessUpdateResult.Item1) && !String.IsNullOrEmpty(wirelessUpdateResult.Item2) && !String.IsNullOrEmpty(wirelessUpdateResult.Item3) && !String.IsNullOrEmpty(wirelessUpdateResult.Item4))
                        {
                            // If the version read back equals the saved pre-update version,
                            // nothing is sent, no message shows, and the record stays saved while
                            // the gate stays closed.
                            if (wirelessUpdateResult.Item4 != transmitterPreUpdateVersionAsString)
                            {
                                Dictionary<string, object> wirelessFirmwareUpdateInfo = new Dictionary<string, object>();

                                wirelessFirmwareUpdateInfo["sendWirelessDeviceUpdateDataToServer_date"] = dateAsString;
                                wirelessFirmwareUpdateInfo["sendWirelessDeviceUpdateDataToServer_receiverUniqueID"] = receiverIDAsString;
                                wirelessFirmwareUpdateInfo["sendWirelessDeviceUpdateDataToServer_transmitterUniqueID"] = transmitterIDAsString;
                                wirelessFirmwareUpdateInfo["sendWirelessDeviceUpdateDataToServer_transmitterMidiID"] = transmitterMidiIDAsString;
                                wirelessFirmwareUpdateInfo["sendWirelessDeviceUpdateDataToServer_transmitterPreUpdateVersion"] = transmitterPreUpdateVersionAsString;
                                wirelessFirmwareUpdateInfo["sendWirelessDeviceUpdateDataToServer_transmitterPostUpdateVersion"] = wirelessUpdateResult.Item4;
                                // The amp's device ID is sent as text along with the record.
                                wirelessFirmwareUpdateInfo["sendWirelessDeviceUpdateDataToServer_mainDeviceMidiID"] = EngineInterfaceUtils.getConnectedDeviceID().ToString();

                                EngineInterfaceError error = ParamValueServer.Instance.setDictionaryParamValue("cloud", "sendWirelessDeviceUpdateDataToServer", wirelessFirmwareUpdateInfo);

                                // Only a successful send clears the record; on failure it stays,
                                // so wirelessUpdateInfoIsWaitingForTransfer remains true for a
                                // later attempt.
                                if (EngineInterfaceError.success == error)
                                {
                                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyWirelessTransmitterFirmwareInstallDate, "");
                                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessReceiverUniqueID, "");
                                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterUniqueID, "");
                                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterMidiID, "");
                                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterPreUpdateFirmwareVersion, "");
                                    // The cleared record is saved to disk before the message is
                                    // queued.
                                    AppProperties.Instance.savePropertiesToDisk();

                                    // make sure the UI thread displays our message box ASAP, because the transmitter has been updated at this point...
                                    Application.Current.Dispatcher.BeginInvoke(
                                        (Action)(() =>
                                        {
                                        MessageBox.Show("Update info for your Relay G10 Transmitter was successfully transferred to Ralleria Guitar Group. It is now safe to unplug your Relay G10 Transmitter from your THR amp.", "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                        }));
                                }
                                else
                                {
                                    // make sure the UI thread displays our message box ASAP, because the transmitter has been updated at this point...
                                    Application.Current.Dispatcher.BeginInvoke(
                                        (Action)(() =>
                                        {
                                            MessageBox.Show("THR Remote was unable to transmit update info for your Relay G10 Transmitter. Please check your internet connection. To try again, unplug your Relay G10 Transmitter, and then plug it into your THR amp again..", "Transmission Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                                        }));
                                }
                            }
                        }
                        else
                        {
                            // make sure the UI thread displays our message box ASAP, because the transmitter has been updated at this point...
                            Application.Current.Dispatcher.BeginInvoke(
                                (Action)(() =>
                                {
                                    // Reached when any of the first four transmitter fields is
                                    // empty; the saved record stays and the gate stays closed.
                                    MessageBox.Show("THR Remote was unable to gather update info for your Relay G10 Transmitter. Please unplug your Relay G10 Transmitter and then plug it into your THR amp again. If this failure repeats, please quit THR Remote, power-cycle your THR amp, and then launch THR Remote again.", "Transmission Failed", MessageBoxButton.OK, MessageBoxImage.Error);
                                }));
                        }

                        ParamValueServer.Instance.setStringParamValue("deviceCommand", "restartDeviceCommunication", "");
                    }
                }
            }).Start();
        }

        /// <summary>
        /// Agreement accepted: removes the overlay, warns the user, then on a background thread
        /// reads the transmitter and saves a record of the coming update. The record holds a UTC
        /// timestamp, Item1 as receiver ID, Item2 as transmitter ID, Item3 as MIDI ID and Item4 as
        /// the pre-update version. It is saved before the update starts, so
        /// transmitWirelessUpdateInfoIfNeeded can later compare Item4.
        /// </summary>
        private void acceptButtonPressed(object sender, MouseButtonEventArgs mouseEventArgs)
        {
            // Skips the removal when the overlay is already gone.
            if (g10DataTransmissionAcceptanceView != null)
            {
                theTopLevelControl.Children.Remove(g10DataTransmissionAcceptanceView);
                theMainContainer.Visibility = Visibility.Visible;
                g10DataTransmissionAcceptanceView = null;
            }

            MessageBox.Show("Please ensure that your THR amp is attached to wall power before proceeding. Do not unplug your Relay G10 Transmitter until THR Remote reports that it is safe to do so.", "WARNING", MessageBoxButton.OK, MessageBoxImage.Warning);

            new Thread(() =>
            {
                (string, string, string, string, string) wirelessUpdateResult = EngineInterfaceUtils.getWirelessAccessoryData();

                // Only the first four fields are required here, unlike cachedG10TDataIsValid,
                // which also needs Item5; if any is empty, nothing is saved and no update starts.
                if (!String.IsNullOrEmpty(wirelessUpdateResult.Item1) && !String.IsNullOrEmpty(wirelessUpdateResult.Item2) && !String.IsNullOrEmpty(wirelessUpdateResult.Item3) && !String.IsNullOrEmpty(wirelessUpdateResult.Item4))
                {
                    DateTime now = DateTime.UtcNow;
                    // Recorded in UTC with a 24-hour clock.
                    string dateTimeAsString = now.ToString("yyyy-MM-dd HH:mm:ss");

                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyWirelessTransmitterFirmwareInstallDate, dateTimeAsString);
                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessReceiverUniqueID, wirelessUpdateResult.Item1);
                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterUniqueID, wirelessUpdateResult.Item2);

                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterMidiID, wirelessUpdateResult.Item3);
                    AppProperties.Instance.setAppProperty(AppProperties.appPropertyLastUpdateWirelessTransmitterPreUpdateFirmwareVersion, wirelessUpdateResult.Item4);
                    AppProperties.Instance.savePropertiesToDisk();

                    // make sure the UI thread displays our message box ASAP, because the transmitter has been updated at this point...
                    Application.Current.Dispatcher.BeginInvoke(
                    (Action)(() =>
                    {
                        // Queued on the dispatcher because the system dialog is a window and must
                        // be created on the UI thread.
                        systemDialog = new THRSystemDialog(this);
                        systemDialog.Owner = Window.GetWindow(this);
                        systemDialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                        systemDialog.Show();
                        // The model is fixed to relayG10 here rather than taken from the data just
                        // read, and didPerformNonCriticalUpdate is not set.
                        systemDialog.triggerG10TFirmwareUpdate((int)SELRIRIOModel.relayG10, false);
                    }));
                }
            }).Start();
        }

        /// <summary>
        /// Agreement declined: restores the main view and warns the user; the prompt gate stays
        /// closed until a disconnect or update state 0.
        /// </summary>
        private void declineButtonPressed(object sender, MouseButtonEventArgs mouseEventArgs)
        {
            if (g10DataTransmissionAcceptanceView != null)
            {
                theTopLevelControl.Children.Remove(g10DataTransmissionAcceptanceView);
                theMainContainer.Visibility = Visibility.Visible;
                g10DataTransmissionAcceptanceView = null;
            }

            MessageBox.Show("THR will not charge your Relay G10 Transmitter until the update is performed. To perform the update, remove your Relay G10 Transmitter from your THR amp and then attach it again.", "Warning");
        }

        // SystemViewInterface
        public void systemViewIsClosing()
        {
            // Called when the system dialog closes; clearing the field lets onSystemButtonClick
            // open a new one.
            systemDialog = null;
        }

        #region ParamValueContainerInterface

        /// <summary>
        /// Pull-style refresh: reads the connection text, then mirrors the current connection state
        /// into the icon, the post-connection work and the tuner overlay. On disconnect it resets
        /// the per-connection flags, so the next connection repeats the checks and may prompt
        /// again.
        /// </summary>
        public void updateValuesFromEngine()
        {
            string deviceConnectionStateText = "";
            // Uses position 0, the deviceConnectionStateText entry, with an empty string as the
            // default value.
            object deviceConnectionStateTextResult = ParamValueServer.Instance.getEngineValue(paramDefs[deviceStateParamIndex].Item1, paramDefs[deviceStateParamIndex].Item2, deviceConnectionStateText);

            if (deviceConnectionStateTextResult is string)
            {
                deviceConnectionStateText = (string)deviceConnectionStateTextResult;
                updateDeviceConnectionLabel(deviceConnectionStateText);
            }
            else
            {
                Console.WriteLine("MainContainer.updateValuesFromEngine: wrong value type returned by engine for parameter " + paramDefs[deviceStateParamIndex].Item1 + " and groupID " + paramDefs[deviceStateParamIndex].Item2);
            }

            // The connection state comes from EngineInterfaceUtils directly rather than from the
            // engineInterfaceConnectedToDevice parameter.
            if (EngineInterfaceUtils.isConnectedToDevice())
            {
                updateDeviceConnectionStateUI(true);
                processPostDeviceConnection();

                // Both the overlay and the flag are set inside the queued action, so the
                // disconnect handler can hide the overlay later.
                if (EngineInterfaceUtils.tunerModeIsActive())
                {
                    Application.Current.Dispatcher.BeginInvoke(
                        (Action)(() =>
                        {
                            showBlastShield(blastShieldOperationTuner, false);
                            tunerModeBlastShieldIsShowing = true;
                        })
                    );
                }
            }
            else
            {
                // Makes the next connection run the whole post-connection pass again and opens the
                // prompt gate.
                postDeviceConnectionProcessingCompleted = false;
                updateDeviceConnectionStateUI(false);
                canShowG10TUpdateNotification = true;
            }
        }

        // ParamValueContainerInterface
        public List<(string, string)> getParamDefs()
        {
            // Returns the field itself, not a copy, so callers see the same ordered list that the
            // index fields refer to.
            return paramDefs;
        }

        // ParamValueContainerInterface
        public object getParamValue(string groupID, string paramID)
        {
            // Returns null for every group and parameter.
            return null;
        }

        // ParamValueContainerInterface
        public string getUniqueIdentifier()
        {
            // Same value for the life of this instance.
            return guid;
        }

        // ParamValueContainerInterface
        public void processPostRegistration()
        {

        }

        // ParamValueContainerInterface
        public void sendValuesToEngine()
        {

        }

        // ParamValueContainerInterface
        public void setEditState(ParamValueEditState editState)
        {

        }

        // ParamValueContainerInterface
        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {
            // Handles engine notifications. Only systemState is handled; any other group returns
            // unknownParamID, and an unmatched systemState parameter still returns success. Most
            // branches queue their UI work on the dispatcher and return at once, so success means
            // the value was accepted, not that the UI has been updated.
            if (groupID == "systemState")
            {
                if (paramID == paramDefs[deviceStateParamIndex].Item2)
                {
                    // A non-string value is logged and rejected with wrongValueType.
                    if (value is string)
                    {
                        updateDeviceConnectionLabel((string)value);
                        return EngineInterfaceError.success;
                    }
                    else
                    {
                        Console.WriteLine("MainContainer.setParamValue: wrong value type received for parameter " + paramID + " and groupID " + groupID);
                        return EngineInterfaceError.wrongValueType;
                    }
                }
                else if (paramID == paramDefs[engineInterfaceConnectedToDeviceParamIndex].Item2)
                {
                    if (value is bool)
                    {
                        bool isConnectedToDevice = Convert.ToBoolean(value);

                        if (isConnectedToDevice)
                        {
                            // The ID is stored so the next start can pick the right variant before
                            // any device is found.
                            int modelID = EngineInterfaceUtils.getConnectedDeviceID();
                            AppProperties.Instance.setAppProperty(AppProperties.appPropertyKeyLastConnectedDeviceID, modelID);

                            // True when the new model disagrees with either flag. With the
                            // Acoustic flag set and a THRTM ID, both the first and fourth tests
                            // hold; with neither flag set and an ID matching neither THRA nor
                            // THRTM, none hold and the UI is kept.
                            if (((modelID != (int)Model.THRA) && isConnectedToTHRAcoustic) || 
                                ((modelID == (int)Model.THRA) && !isConnectedToTHRAcoustic) || 
                                ((modelID != (int)Model.THRTM) && isConnectedToTHRTM) || 
                                ((modelID == (int)Model.THRTM) && !isConnectedToTHRTM))
                            {
                                // The flags change here, before recreateUI runs from the
                                // dispatcher queue, so the rebuild uses the new variant.
                                isConnectedToTHRAcoustic = (modelID == (int)Model.THRA);
                                isConnectedToTHRTM = (modelID == (int)Model.THRTM);

                                Application.Current.Dispatcher.BeginInvoke(
                                    (Action)(() =>
                                    {
                                        recreateUI();
                                    }));
                            }

                            // Consumes the flag set when a transmitter update was started; the
                            // connection after that update is when the safe-to-unplug message
                            // appears.
                            if (didPerformNonCriticalUpdate)
                            {
                                didPerformNonCriticalUpdate = false;

                                // make sure the UI thread displays our message box ASAP, because the transmitter has been updated at this point...
                                Application.Current.Dispatcher.BeginInvoke(
                                    (Action)(() =>
                                    {
                                        // getWirelessModelName reads the cache at the moment the
                                        // message is shown, not when it was queued.
                                        MessageBox.Show("It is now safe to unplug your " + getWirelessModelName() + " Transmitter from your THR amp.", "Success", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                    }));
                            }

                            // Read on the calling thread and captured by the queued action.
                            bool tunerIsActive = EngineInterfaceUtils.tunerModeIsActive();

                            Application.Current.Dispatcher.BeginInvoke(
                            (Action)(() =>
                            {
                                if (tunerIsActive)
                                {
                                    showBlastShield(blastShieldOperationTuner, false);
                                }

                                // Runs after the tuner overlay is shown, within the same queued
                                // action.
                                updateDeviceConnectionStateUI(true);
                                processPostDeviceConnection();

                                // Flags from the background manual check: the rescue prompt takes
                                // priority over the non-critical prompt, and each flag is cleared
                                // before its prompt, so each shows once.
                                if (shouldPromptForG10TRescueUpdate)
                                {
                                    shouldPromptForG10TRescueUpdate = false;
                                    promptUserForFailedG10TDetected();
                                }
                                else if (shouldPromptForNonCriticalUpdate)
                                {
                                    shouldPromptForNonCriticalUpdate = false;
                                    promptUserForAutoG10TFirmwareUpdate();
                                }
                            }));
                        }
                        else
                        {
                            // Disconnect: the prompt gate opens and post-connection work is marked
                            // pending for the next connection.
                            canShowG10TUpdateNotification = true;
                            postDeviceConnectionProcessingCompleted = false;

                            Application.Current.Dispatcher.BeginInvoke(
                                (Action)(() =>
                                {
                                    updateDeviceConnectionStateUI(false);

                                    // Only an overlay that the tuner handler put up is hidden
                                    // here; other overlays stay.
                                    if (tunerModeBlastShieldIsShowing)
                                    {
                                        tunerModeBlastShieldIsShowing = false;
                                        hideBlastShield();
                                    }
                                })
                            );
                        }
                    }
                    else
                    {
                        Console.WriteLine("MainContainer.setParamValue: wrong value type received for parameter " + paramID + " and groupID " + groupID);
                        return EngineInterfaceError.wrongValueType;
                    }
                }
                else if (paramID == paramDefs[engineProgressParamIndex].Item2)
                {
                    // Progress must arrive as a Single and is widened to double for the overlay;
                    // other types are rejected with wrongValueType.
                    if (value is Single)
                    {
                        Application.Current.Dispatcher.BeginInvoke(
                            (Action)(() =>
                            {
                                blastShieldConfigurationInterface.setPercentComplete(Convert.ToDouble(value));
                            })
                        );
                    }
                    else
                    {
                        Console.WriteLine("MainContainer.setParamValue: wrong value type received for parameter " + paramID + " and groupID " + groupID);
                        return EngineInterfaceError.wrongValueType;
                    }
                }
                else if (paramID == paramDefs[tunerModeActiveStateParamIndex].Item2)
                {
                    // A non-bool value is ignored, and the method still returns success.
                    if (value is bool)
                    {
                        bool tunerActive = Convert.ToBoolean(value);

                        Application.Current.Dispatcher.BeginInvoke(
                            (Action)(() =>
                            {
                                if (tunerActive)
                                {
                                    showBlastShield(blastShieldOperationTuner, false);
                                    tunerModeBlastShieldIsShowing = true;
                                }
                                else
                                {
                                    // Hides the overlay only while it shows the tuner message, so
                                    // turning the tuner off does not cancel a sync or accessory
                                    // overlay.
                                    if (blastShieldConfigurationInterface.getOperationName() == blastShieldOperationTuner)
                                    {
                                        hideBlastShield();
                                        tunerModeBlastShieldIsShowing = false;
                                    }
                                }
                            })
                        );
                    }
                }
                else if (paramID == paramDefs[deviceSyncStartedParamIndex].Item2)
                {
                    // The value is the syncing device's model ID and selects the overlay mode,
                    // with standard mode for any other ID; the overlay then stays in infinite mode
                    // until a sync-completed notification.
                    Application.Current.Dispatcher.BeginInvoke(
                        (Action)(() =>
                        {
                            if (System.Convert.ToInt32(value) == (int)Model.THRA)
                            {
                                blastShield.setAcousticMode();
                            }
                            else if (System.Convert.ToInt32(value) == (int)Model.THRTM)
                            {
                                blastShield.setTMMode();
                            }
                            else
                            {
                                blastShield.setStandardMode();
                            }

                            blastShield.Visibility = Visibility.Visible;
                            blastShieldConfigurationInterface.configureForInfiniteMode("Syncing to device...");
                        })
                    );
                }
                else if (paramID == paramDefs[deviceSyncCompletedParamIndex].Item2)
                {
                    // Online and offline sync completion both hide the overlay.
                    hideBlastShield();
                }
                else if (paramID == paramDefs[deviceOfflineSyncCompletedParamIndex].Item2)
                {
                    hideBlastShield();
                }
                else if (paramID == paramDefs[syncingDevicePresetsParamIndex].Item2)
                {
                }
                else if (paramID == paramDefs[retrievingDeviceAccessoryInfoParamIndex].Item2)
                {
                    // Shows the accessory retrieval overlay; the deviceAccessoryInfoRetrieved
                    // notification hides it.
                    showBlastShield("Retrieving Relay G10 Transmitter Data. Do not remove your Relay G10 Transmitter from your THR amp.", false);
                }
                else if (paramID == paramDefs[deviceAccessoryInfoRetrievedParamIndex].Item2)
                {
                    hideBlastShield();
                }
                else if (paramID == paramDefs[wirelessTransmitterNeedsUpdateParamIndex].Item2)
                {
                    // Ignored until post-connection work has run for the current connection.
                    if (postDeviceConnectionProcessingCompleted)
                    {
                        // ignore calls from wirelessTransmitterNeedsUpdate if the app isn't connected to a device yet...
                        // this can happen during init when wirelessTransmitterNeedsUpdate is sent before we register as an observer for accessory data
                        bool performG10TUpdateCheck = false;

                        // Same variant-specific minimum as
                        // checkG10TFirmwareVersionAndOfferUpdateIfNeeded; below it, or with a
                        // non-Int32 value, nothing happens.
                        int flashFirmwareVersion = EngineInterfaceUtils.getConnectedDeviceFlashFirmwareVersion();
                        int minFirmwareVersionSupportingG10TUpdate = 0;

                        if (isConnectedToTHRAcoustic)
                            minFirmwareVersionSupportingG10TUpdate = AppSpecificUtils.minFirmwareVersionSupportingG10TUpdateTHRAcoustic;
                        else if (isConnectedToTHRTM)
                            minFirmwareVersionSupportingG10TUpdate = AppSpecificUtils.minFirmwareVersionSupportingG10TUpdateTHRTM;
                        else
                            minFirmwareVersionSupportingG10TUpdate = AppSpecificUtils.minFirmwareVersionSupportingG10TUpdate;

                        // check minimum firmware version
                        if (flashFirmwareVersion >= minFirmwareVersionSupportingG10TUpdate)
                        {
                            performG10TUpdateCheck = true;
                        }

                        if (performG10TUpdateCheck && (value is Int32))
                        {
                            int wirelessTransmitterUpdateState = Convert.ToInt32(value);

                            // State 0 reopens every one-time gate: the prompt, the server transfer
                            // and the manual version check, and also clears
                            // didTransmitUpdateInfoForLatestG10TUpdate.
                            if (0 == wirelessTransmitterUpdateState)
                            {
                                // device is up to date
                                // this is the value when the host unit is not connected to the device

                                canShowG10TUpdateNotification = true;
                                canTransmitG10DataToServer = true;

                                didPerformManualG10TVersionCheck = false;
                                didTransmitUpdateInfoForLatestG10TUpdate = false;
                            }
                            else if (1 == wirelessTransmitterUpdateState)
                            {
                                // device needs a 'required' (aka 'critical') update
                                Application.Current.Dispatcher.BeginInvoke(
                                    (Action)(() =>
                                    {
                                        // check whether the device is still connected - otherwise skip the prompt
                                        if (postDeviceConnectionProcessingCompleted)
                                        {
                                            promptUserForCriticalG10TFirmwareUpdate();
                                        }
                                    })
                                );
                            }
                            else if (2 == wirelessTransmitterUpdateState)
                            {
                                // State 2: a saved update record is sent first; otherwise the
                                // one-time manual check runs. Unlike
                                // checkG10TFirmwareVersionAndOfferUpdateIfNeeded, this path does
                                // not also require the prompt gate to be open.
                                if (wirelessUpdateInfoIsWaitingForTransfer())
                                {
                                    // trigger the transfer of update info to the server
                                    transmitWirelessUpdateInfoIfNeeded();
                                }
                                else if (!didTransmitUpdateInfoForLatestG10TUpdate)
                                {
                                    // query the transmitter version directly so we can check whether a further update is needed
                                    doManualG10TVersionCheckAndPromptForUpdateIfNeeded();
                                }
                            }
                        }
                    }
                }
                else if ((paramDefs[wirelessTransmitterFirmwareUpdateCompletedParamIndex].Item1 == groupID) && (paramDefs[wirelessTransmitterFirmwareUpdateCompletedParamIndex].Item2 == paramID))
                {
                    // Matches on both group and parameter; it warns that the transmitter is being
                    // reprogrammed, using the cached model name, and then hides the overlay.
                    Application.Current.Dispatcher.BeginInvoke(
                        (Action)(() =>
                        {
                            MessageBox.Show("THR is now reprogramming your " + getWirelessModelName() + " Transmitter. When the update is complete, your THR amp will automatically power off, at which time, please power it on again. Do not remove your " + getWirelessModelName() + " Transmitter from your THR amp until THR Remote instructs you to do so.", "Do Not Remove your " + getWirelessModelName() + " Transmitter");
                            hideBlastShield();
                        }));
                }

                // Every systemState parameter, matched or not, ends here with success unless a
                // type check returned earlier.
                return EngineInterfaceError.success;
            }

            // Any group other than systemState is reported as unknown.
            return EngineInterfaceError.unknownParamID;
        }

        #endregion ParamValueContainerInterface
    }
}
