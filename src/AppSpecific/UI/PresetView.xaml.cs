/*
 * Shows the amp's five preset slots as buttons and lets the user recall, store, back up and
 * restore them. The view registers with ParamValueServer for the parameters in paramDefs, and any
 * change pushed for them queues reloadPresets on the UI thread, which rebuilds labels and
 * highlights from the server's current values. Recall, store and the device commands run on new
 * threads off the UI thread, and their results come back through blastShieldInterface or a message
 * box posted to the dispatcher. Call prepareForDestruction before discarding the view so the
 * server drops it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
using MainApplication.Properties;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.App.Interfaces;
using MainApplication.WindowsCommon.Data;
using MainApplication.WindowsCommon.Librarian;
using MainApplication.WindowsCommon.Utilities;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.Interfaces;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for PresetView.xaml: the amp's five presets; recall, store the current settings under a name, backup and restore
    /// </summary>
    public partial class PresetView : UserControl, ParamValueContainerInterface, DialogDataReceiverInterface
    {
        /// <summary>
        /// Must be set by the owner before storing, backing up or restoring, since those paths call
        /// it without a null check.
        /// </summary>
        public BlastShieldInterface blastShieldInterface;

        // MARK: Private Variables

        private static int numPresets = 5;

        /// <summary>
        /// Random per instance and returned by getUniqueIdentifier as this container's identity.
        /// </summary>
        private string guid;
        private Button[] presetButtons;
        private Brush activePresetBrush;
        /// <summary>
        /// Starts at -1 so the first reload that brings a real index counts as a change and fills
        /// the name field.
        /// </summary>
        private int activePresetIndex = -1;
        /// <summary>
        /// Keys are slot indexes as strings ("0" to "4") and values are the names; the whole
        /// dictionary is replaced on each reload.
        /// </summary>
        private Dictionary<string, object> presetNames = new Dictionary<string, object>();
        /// <summary>
        /// Set by BackupDialog through setFileName while the dialog is open, and read after it
        /// closes.
        /// </summary>
        private string backupFileName = "";

        /// <summary>
        /// The parameters this view listens to; setParamValue treats a change to any of them the
        /// same way.
        /// </summary>
        private List<(string groupID, string paramID)> paramDefs = new List<(string, string)>
        {
            ("presets", "presetNames"),
            ("presets", "activePresetIndex"),
            ("presets", "presetIsEdited"),
            ("systemState", "presetDidChange"),
            ("systemState", "engineInterfaceConnectedToDevice")
        };

        // MARK: Construction/Destruction

        public PresetView(int model)
        {
            guid = Guid.NewGuid().ToString();

            InitializeComponent();

            BrushConverter converter = new BrushConverter();

            // The model picks the highlight colour of the active preset button; every model other
            // than the two named ones gets the last colour.
            if (model == (int)Model.THRA)
            {
                activePresetBrush = (Brush)converter.ConvertFrom("#F5BC86");
            }
            else if (model == (int)Model.THRTM)
            {
                activePresetBrush = (Brush)converter.ConvertFrom("#9C9C9B");
            }
            else
            {
                activePresetBrush = (Brush)converter.ConvertFrom("#D9B98F");
            }

            presetButtons = new Button[numPresets];

            for (int i = 0; i < numPresets; i++)
            {
                // A copy per iteration so each Click handler recalls its own slot; capturing i
                // directly would give every handler the final value 5.
                int index = i;
                presetButtons[i] = new Button();
                presetButtons[i].Margin = new Thickness(2, 0, 2, 0);
                presetButtons[i].Click += (sender, e) => { recallPreset(index); };
                presetButtonContainer.Children.Add(presetButtons[i]);
            }

            presetNameTextBox.MaxLength = AppSpecificUtils.getMaxNumCharsInToneNameString();

            ParamValueServer.Instance.register(this);
        }

        public void prepareForDestruction()
        {
            ParamValueServer.Instance.unregisterContainer(this);
        }

        // MARK: Display

        private void reloadPresets()
        {
            // All three values are read fresh from the server, not taken from what setParamValue
            // received.
            int newActivePresetIndex = ParamValueServer.Instance.getIntParamValue("presets", "activePresetIndex");
            bool presetIsEdited = ParamValueServer.Instance.getBoolParamValue("presets", "presetIsEdited");
            presetNames = ParamValueServer.Instance.getDictionaryParamValue("presets", "presetNames");

            for (int i = 0; i < numPresets; i++)
            {
                // Example: slot index 2 named Clean gives "3  Clean" with two spaces; a slot with
                // no name gives "3  ".
                string label = (i + 1).ToString() + "  " + getPresetName(i);

                if (i == newActivePresetIndex)
                {
                    // An edited active preset gets a trailing asterisk, so the same slot when
                    // edited reads "3  Clean *".
                    presetButtons[i].Content = presetIsEdited ? label + " *" : label;
                    presetButtons[i].Background = activePresetBrush;
                    presetButtons[i].FontWeight = FontWeights.Bold;
                }
                else
                {
                    presetButtons[i].Content = label;
                    // ClearValue returns the button to its style's background instead of pinning
                    // another colour.
                    presetButtons[i].ClearValue(Button.BackgroundProperty);
                    presetButtons[i].FontWeight = FontWeights.Normal;
                }
            }

            // the name field follows the recalled preset, but keeps what the user typed while the settings are edited
            if (newActivePresetIndex != activePresetIndex)
            {
                presetNameTextBox.Text = getPresetName(newActivePresetIndex);
            }

            activePresetIndex = newActivePresetIndex;
            // Disables every preset control while no device is connected; handleKeyEvent checks
            // the same flag.
            mainGrid.IsEnabled = EngineInterfaceUtils.isConnectedToDevice();
        }

        private string getPresetName(int index)
        {
            object name;

            // TryGetValue keeps indexes with no entry, including -1, from throwing; they yield an
            // empty name.
            if (presetNames.TryGetValue(index.ToString(), out name))
            {
                return name.ToString();
            }

            return "";
        }

        // MARK: Recall

        private void recallPreset(int index)
        {
            // Declining the warning leaves both the device and the display untouched.
            if (!confirmLeavingEditedSettings())
                return;

            // The server call runs off the UI thread, and the buttons are not changed here; they
            // change only when reloadPresets next runs.
            new Thread(() =>
            {
                ParamValueServer.Instance.setIntParamValue("presets", "activePresetIndex", index);
            }).Start();
        }

        private bool confirmLeavingEditedSettings()
        {
            // There is no prompt when nothing is edited or when the warn-of-unsaved-changes
            // property is off.
            if (!ParamValueServer.Instance.getBoolParamValue("presets", "presetIsEdited") ||
                !Convert.ToBoolean(AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyWarnOfUnsavedChanges)))
                return true;

            MessageBoxResult result = MessageBox.Show("The current settings have been changed and not stored. Recalling a preset discards them. Continue?", "Unsaved Changes", MessageBoxButton.YesNo, MessageBoxImage.Warning);

            return result == MessageBoxResult.Yes;
        }

        public void handleKeyEvent(KeyEventArgs e)
        {
            // keys typed into the name field, or the screen is locked (offline, tuner)
            if (e.OriginalSource is TextBox || !mainGrid.IsEnabled || EngineInterfaceUtils.tunerModeIsActive())
                return;

            int index = -1;

            // Arrows step from the active slot and stop at the ends: Left does nothing on slot 0,
            // Right does nothing on slot 4, and with no active preset (-1) Right goes to slot 0.
            if (e.Key == Key.Left && activePresetIndex > 0)
            {
                index = activePresetIndex - 1;
            }
            else if (e.Key == Key.Right && activePresetIndex < numPresets - 1)
            {
                index = activePresetIndex + 1;
            }
            else if (e.Key >= Key.D1 && e.Key < Key.D1 + numPresets)
            {
                // Number keys map directly, so D3 gives index 2; D6 and above fall outside the
                // range and are ignored.
                index = e.Key - Key.D1;
            }
            else if (e.Key >= Key.NumPad1 && e.Key < Key.NumPad1 + numPresets)
            {
                index = e.Key - Key.NumPad1;
            }

            // Handled is set only for keys that chose a slot, so other keys keep routing; it is
            // set even if the recall is then declined.
            if (index >= 0)
            {
                e.Handled = true;
                recallPreset(index);
            }
        }

        // MARK: Store

        private void onStoreButtonClick(object sender, RoutedEventArgs e)
        {
            // The menu lists all five slots with their current names and opens above the Store
            // button; each item's lambda captures its own index copy.
            ContextMenu slotMenu = new ContextMenu();

            for (int i = 0; i < numPresets; i++)
            {
                int index = i;
                MenuItem item = new MenuItem();
                item.Header = "Store to " + (i + 1).ToString() + ":  " + getPresetName(i);
                item.Click += (menuSender, menuEvent) => { storePreset(index); };
                slotMenu.Items.Add(item);
            }

            slotMenu.PlacementTarget = storeButton;
            slotMenu.Placement = PlacementMode.Top;
            slotMenu.IsOpen = true;
        }

        private void storePreset(int index)
        {
            if (Convert.ToBoolean(AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyWarnOfDeviceResourceOverwrite)))
            {
                MessageBoxResult result = MessageBox.Show("Preset " + (index + 1).ToString() + " \"" + getPresetName(index) + "\" on your THR amp will be replaced by the current settings. Continue?", "Overwrite Preset", MessageBoxButton.YesNo, MessageBoxImage.Warning);

                if (result != MessageBoxResult.Yes)
                    return;
            }

            // Example: typing "  Lead " stores "Lead", while leaving the field empty or all spaces
            // keeps the slot's existing name and only replaces the settings.
            string name = presetNameTextBox.Text.Trim();

            Dictionary<string, object> storeCommand = new Dictionary<string, object>();
            storeCommand["index"] = index;
            storeCommand["name"] = (name == "") ? getPresetName(index) : name;

            // The command is built on the UI thread before the thread starts, so the worker never
            // touches the text box.
            new Thread(() =>
            {
                EngineInterfaceError error = ParamValueServer.Instance.setDictionaryParamValue("deviceCommand", "storePreset", storeCommand);

                if (error == EngineInterfaceError.success)
                {
                    // reportStatus is called directly from the worker thread, unlike the failure
                    // message box, which goes through the dispatcher.
                    blastShieldInterface.reportStatus("Preset stored");
                }
                else
                {
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => { MessageBox.Show("Failed to store the preset on your THR amp.", "Store Failure"); }));
                }
            }).Start();
        }

        // MARK: Backup/Restore

        private void onBackupButtonClick(object sender, RoutedEventArgs e)
        {
            BackupDialog backupDialog = new BackupDialog(Brushes.Black);
            backupDialog.dialogDataReceiverInterface = this;
            backupDialog.Owner = Window.GetWindow(this);

            // The dialog hands the name back through setFileName; a cancelled dialog or a blank
            // name ends the backup here.
            if (backupDialog.ShowDialog() != true || String.IsNullOrWhiteSpace(backupFileName))
                return;

            string backupFolderPath = Settings.Default.backupDirectory;

            // With no saved backup folder, the user's Documents folder is used.
            if (String.IsNullOrEmpty(backupFolderPath))
            {
                backupFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }

            // Example: the name " Gig " in folder F gives F\Gig followed by the archive extension.
            string backupFilePath = Path.Combine(backupFolderPath, backupFileName.Trim() + AppSpecificUtils.getArchiveFileExtension());

            runDeviceCommandBehindBlastShield("backupDeviceToArchiveAtPath", backupFilePath, AppSpecificUtils.deviceBackupDurationSecs, "Backing up your THR amp...", "Backup saved to " + backupFilePath, "Failed to back up your THR amp.", "Device Backup Failure");
        }

        private void onRestoreButtonClick(object sender, RoutedEventArgs e)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Filter = AppSpecificUtils.getFilterForRestoreOperation();
            openFileDialog.Title = AppSpecificUtils.getDialogTitleForRestoreOperation();

            // Passing the owner window makes the file dialog modal to it.
            if (openFileDialog.ShowDialog(Window.GetWindow(this)) != true)
                return;

            if (Convert.ToBoolean(AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyWarnOfDeviceResourceOverwrite)))
            {
                MessageBoxResult result = MessageBox.Show("All presets on your THR amp will be replaced by those of the backup. Continue?", "Overwrite Presets", MessageBoxButton.YesNo, MessageBoxImage.Warning);

                if (result != MessageBoxResult.Yes)
                    return;
            }

            runDeviceCommandBehindBlastShield("restoreDeviceWithArchiveFromPath", openFileDialog.FileName, AppSpecificUtils.deviceRestoreDurationSecs, "Restoring your THR amp...", "Presets restored", "Failed to restore your THR amp from the backup.", "Device Restore Failure");
        }

        private void runDeviceCommandBehindBlastShield(string command, string filePath, double durationSecs, string operationName, string successStatus, string failureText, string failureCaption)
        {
            // The countdown runs for the expected duration passed in; the worker hides the shield
            // once the command returns, whether it succeeded or failed.
            blastShieldInterface.showBlastShieldWithCountdown(durationSecs, operationName, true);

            new Thread(() =>
            {
                // The worker waits here until the server returns the device command's result.
                EngineInterfaceError error = ParamValueServer.Instance.setStringParamValue("deviceCommand", command, filePath);

                blastShieldInterface.hideBlastShield();

                if (error == EngineInterfaceError.success)
                {
                    blastShieldInterface.reportStatus(successStatus);
                }
                else
                {
                    // The failure box is posted to the UI thread's dispatcher rather than shown
                    // from the worker.
                    Application.Current.Dispatcher.BeginInvoke((Action)(() => { MessageBox.Show(failureText, failureCaption); }));
                }
            }).Start();
        }

        // MARK: DialogDataReceiverInterface

        public void setFileName(string fileName)
        {
            backupFileName = fileName;
        }

        /// <summary>
        /// Empty because only the file name is used; the folder comes from settings.
        /// </summary>
        public void setPathName(string pathName)
        {
        }

        // MARK: ParamValueContainerInterface

        public List<(string groupID, string paramID)> getParamDefs()
        {
            return paramDefs;
        }

        public object getParamValue(string groupID, string paramID)
        {
            // Returns null because this view only displays values and supplies none.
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

        // every value listed is a reason to show the presets again
        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {
            // The value and its source are ignored; every change leads to a full reload that reads
            // all values again.
            updateValuesFromEngine();

            return EngineInterfaceError.success;
        }

        public void updateValuesFromEngine()
        {
            // BeginInvoke queues the reload on the UI thread and returns at once, so callers on
            // other threads do not wait; several quick changes each queue their own reload.
            Application.Current.Dispatcher.BeginInvoke((Action)(() => { reloadPresets(); }));
        }
    }
}
