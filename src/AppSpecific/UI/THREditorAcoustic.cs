/*
 * Builds the acoustic amp editor panel and keeps it in step with engine parameters. The
 * constructor creates the amp selector, the amp, mic and volume knob editors, the highpass switch
 * and the effect slot editors, and registers this control with ParamValueServer as a container for
 * the parameters in paramDefs. setParamValue matches each incoming group/param pair against
 * paramDefs and queues the matching UI work on the dispatcher. updateValuesFromEngine reads
 * current values first and then re-syncs the child editors on the UI thread. The firmware update
 * and disconnect branches share firmwareUpdateWasStarted, and prepareForDestruction undoes the
 * registrations.
 */
using MainApplication.AppSpecific.UI;
using MainApplication.WindowsCommon.App.Interfaces;
using MainApplication.WindowsCommon.EngineInterface.DataModel;
using MainApplication.WindowsCommon.EngineInterface.DataModel.API_V3;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor;
using MainApplication.WindowsCommon.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.Interfaces;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for THREditorAcoustic.xaml
    /// </summary>
    public partial class THREditorAcoustic : UserControl, IndexInterface, ParamValueContainerInterface
    {
        /// <summary>
        /// Assigned from outside this class; setParamValue calls it when a firmware update starts
        /// or completes, so it must be set before either parameter arrives.
        /// </summary>
        public BlastShieldInterface blastShieldInterface;

        KnobAssetParamEditorController ampAssetParamEditorController;
        KnobAssetParamEditorController micAssetParamEditorController;
        KnobAssetParamEditorController volumeAssetParamEditorController;

        AmpAssetSelectorAcoustic ampAssetSelector;

        KnobGraphSlotEditorAcoustic compressorEditor;
        KnobGraphSlotEditorAcoustic modulationEffectEditor;
        KnobGraphSlotEditorAcoustic echoEditor;
        KnobGraphSlotEditorAcoustic reverbEditor;

        HorizontalSwitchAcoustic highpassSwitch;

        bool isConnectedToTHRAcoustic;

        /// <summary>
        /// Set when a firmware update starts and cleared when it fails or completes; the disconnect
        /// branch reads it so that the device reboot during an update does not show the waiting
        /// label or disable the volume knob.
        /// </summary>
        bool firmwareUpdateWasStarted = false;

        // master state.
        string guid;
        /// <summary>
        /// Each index selects one entry of paramDefs and must match its position in that list, e.g.
        /// ampAssetParamIndex 6 picks ("THRGroupAmp", "graphSlot_AssetEngineID"); reordering the
        /// list means updating these fields.
        /// </summary>
        int engineInterfaceConnectedToDeviceParamIndex = 0;
        int firmwareUpdateStartedParamIndex = 1;
        int firmwareUpdateFailedParamIndex = 2;
        int firmwareUpdateCompletedParamIndex = 3;
        int presetDidChangeParamIndex = 4;
        int tunerModeActiveStateParamIndex = 5;
        int ampAssetParamIndex = 6;
        int highpassEnableParamIndex = 7;

        /// <summary>
        /// Returned by getParamDefs as the parameters this container handles; setParamValue
        /// compares incoming IDs against these entries through the index fields above.
        /// </summary>
        List<(string groupID, string paramID)> paramDefs = new List<(string groupID, string paramID)>()
        {
            ("systemState", "engineInterfaceConnectedToDevice"),
            ("systemState", "firmwareUpdateStarted"),
            ("systemState", "firmwareUpdateFailed"),
            ("systemState", "firmwareUpdateCompleted"),
            ("systemState", "presetDidChange"),
            ("systemState", "tunerModeActiveState"),
            ("THRGroupAmp", "graphSlot_AssetEngineID"),
            ("THRGroupMic", "MicHPFEnable"),
        };

        public THREditorAcoustic(bool isConnectedToTHRAcoustic)
        {
            // A fresh GUID per instance, returned by getUniqueIdentifier so each editor instance
            // is told apart.
            guid = Guid.NewGuid().ToString();

            InitializeComponent();

            this.isConnectedToTHRAcoustic = isConnectedToTHRAcoustic;
            waitingForDeviceLabel.Visibility = Visibility.Hidden;
            ParamValueServer.Instance.register(this);

            ampAssetSelector = new AmpAssetSelectorAcoustic();
            ampAssetSelectorContainer.Children.Add(ampAssetSelector);

            //
            // amp editor
            //
            ampAssetParamEditorController = new KnobAssetParamEditorController();
            ampAssetParamEditorContainer.Children.Add(ampAssetParamEditorController);
            // The same (55.6f, 105f) pair is given to every knob editor here and to each configure
            // call below.
            ampAssetParamEditorController.uIConfigurationData = (55.6f, 105f);
            ampAssetParamEditorController.groupID = "THRGroupAmp";
            // Reads the currently selected amp asset so the amp knobs start on it; later amp
            // changes arrive through setParamValue.
            var ampAssetEngineID = ParamValueServer.Instance.getStringParamValue(paramDefs[ampAssetParamIndex].groupID, paramDefs[ampAssetParamIndex].paramID);
            ampAssetParamEditorController.syncToAsset(ampAssetEngineID);

            //
            // mic editor
            //
            micAssetParamEditorController = new KnobAssetParamEditorController();
            micAssetParamEditorContainer.Children.Add(micAssetParamEditorController);
            micAssetParamEditorController.uIConfigurationData = (55.6f, 105f);
            micAssetParamEditorController.groupID = "THRGroupMic";
            micAssetParamEditorController.syncToAsset("MIC");

            //
            // volume editor
            //
            volumeAssetParamEditorController = new KnobAssetParamEditorController();
            volumeAssetParamEditorContainer.Children.Add(volumeAssetParamEditorController);
            volumeAssetParamEditorController.uIConfigurationData = (55.6f, 105f);
            volumeAssetParamEditorController.groupID = "THRGroupVolume";
            volumeAssetParamEditorController.syncToAsset("masterVolumeControls");
            // The volume knob works only while a device is connected and is dimmed to 0.4 opacity
            // otherwise; updateValuesFromEngine and the connection branch of setParamValue apply
            // the same rule.
            var connectedToTHR = EngineInterfaceUtils.isConnectedToDevice();
            volumeAssetParamEditorController.IsEnabled = connectedToTHR;
            if (!connectedToTHR)
            {
                volumeAssetParamEditorContainer.Opacity = 0.4;
            }
            else
            {
                volumeAssetParamEditorContainer.Opacity = 1.0;
            }
            
            //
            // highpass switch
            //
            highpassSwitch = new HorizontalSwitchAcoustic();
            // The switch reads and writes its position through this control's IndexInterface
            // methods, getCurrentIndex and indexChanged.
            highpassSwitch.switchControlManager.indexInterface = this;
            highpassSwitchContainer.Children.Add(highpassSwitch);

            //
            // compressor editor
            //
            compressorEditor = new KnobGraphSlotEditorAcoustic();
            compressorAssetParamEditorContainer.Children.Add(compressorEditor);
            // The compressor, modulation and echo editors are configured with a null category;
            // only the reverb editor receives a looked-up category.
            compressorEditor.configure("COMPRESSOR", "THRGroupFX1Compressor", null, 55.6f, 105f);

            //
            // effect editor
            //
            modulationEffectEditor = new KnobGraphSlotEditorAcoustic();
            effectAssetParamEditorContainer.Children.Add(modulationEffectEditor);
            modulationEffectEditor.configure("CHORUS", "THRGroupFX2Effect", null, 55.6f, 105f);

            //
            // echo editor
            //
            echoEditor = new KnobGraphSlotEditorAcoustic();
            echoAssetParamEditorContainer.Children.Add(echoEditor);
            echoEditor.configure("DELAY", "THRGroupFX3EffectEcho", null, 55.6f, 105f);

            //
            // reverb editor
            //
            var reverbAssetCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("reverbAcousticCategory");
            // The reverb editor is only created when the category lookup succeeds; otherwise
            // reverbEditor stays null, which the null-conditional call in prepareForDestruction
            // allows for.
            if (reverbAssetCategory != null)
            {
                reverbEditor = new KnobGraphSlotEditorAcoustic();
                reverbAssetParamEditorContainer.Children.Add(reverbEditor);
                reverbEditor.configure("REVERB", "THRGroupFX4EffectReverb", reverbAssetCategory, 55.6f, 105f);
            }
        }

        /// <summary>
        /// Unregisters this container first, then lets each child editor release its own
        /// registrations; the null-conditional calls also cover reverbEditor, which may never have
        /// been created.
        /// </summary>
        public void prepareForDestruction()
        {
            ParamValueServer.Instance.unregisterContainer(this);
            ampAssetParamEditorController?.unregisterAllControls();
            micAssetParamEditorController?.unregisterAllControls();
            volumeAssetParamEditorController?.unregisterAllControls();
            compressorEditor?.prepareForDestruction();
            modulationEffectEditor?.prepareForDestruction();
            echoEditor?.prepareForDestruction();
            reverbEditor?.prepareForDestruction();
        }

        // IndexInterface
        public int getCurrentIndex(string childID)
        {
            // Collapses the engine value to a switch position: any positive value gives 1 (on),
            // zero or negative gives 0; childID is ignored, so the same answer serves every
            // caller.
            var highpassIsActive = ParamValueServer.Instance.getIntParamValue("THRGroupMic", "MicHPFEnable");
            if (highpassIsActive > 0)
            {
                return 1;
            }
            return 0;
        }

        // IndexInterface
        public void indexChanged(int index, string childID)
        {
            // Only the child ID "switch" is acted on, and any positive index writes 1, e.g. index
            // 3 still stores MicHPFEnable = 1.
            if (childID == "switch")
            {
                if (index > 0)
                {
                    ParamValueServer.Instance.setIntParamValue("THRGroupMic", "MicHPFEnable", 1);
                }
                else
                {
                    ParamValueServer.Instance.setIntParamValue("THRGroupMic", "MicHPFEnable", 0);
                }
            }
        }

        // IndexInterface
        public bool requestCapture(string childID)
        {
            // Capture is always granted, and releaseCapture has nothing to undo.
            return true;
        }

        // IndexInterface
        public void releaseCapture()
        {

        }

        // ParamValueContainerInterface.
        public void updateValuesFromEngine()
        {
            // Both values are read on the calling thread before dispatching, and the queued lambda
            // uses these captured copies.
            var theAmpAsset = ParamValueServer.Instance.getStringParamValue(paramDefs[ampAssetParamIndex].groupID, paramDefs[ampAssetParamIndex].paramID);
            var isConnected = EngineInterfaceUtils.isConnectedToDevice();

            // BeginInvoke only queues the work, so this method returns before the editors have
            // been re-synced.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // configure our amp editor controls.
                ampAssetParamEditorController.syncToAsset(theAmpAsset);

                // and highpass switch too.
                highpassSwitch.switchControlManager.setSwitchIndex(getCurrentIndex(""));

                // enable volume control if appropriate.
                if (isConnected)
                {
                    volumeAssetParamEditorController.enable();
                    volumeAssetParamEditorContainer.Opacity = 1.0;
                }
                else
                {
                    volumeAssetParamEditorController.disable();
                    volumeAssetParamEditorContainer.Opacity = 0.4;
                }

                // and align other controls with engine param values.
                volumeAssetParamEditorController.syncToEngine();
                // Volume is synced after its enable state is set, so a reconnect shows the
                // device's current volume.
                micAssetParamEditorController.syncToEngine();
            }));
        }

        // ParamValueContainerInterface
        public void processPostRegistration()
        {
            
        }

        // ParamValueContainerInterface.
        public void sendValuesToEngine()
        {

        }

        // ParamValueContainerInterface.
        public void setEditState(ParamValueEditState editState)
        {
            
        }

        // ParamValueContainerInterface.
        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {
            // Branches are tested in order and the first matching paramDefs entry wins; a pair
            // matching none of them falls through and still returns success.
            if (paramDefs[firmwareUpdateStartedParamIndex].groupID == groupID && paramDefs[firmwareUpdateStartedParamIndex].paramID == paramID)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    waitingForDeviceLabel.Visibility = Visibility.Hidden;
                    firmwareUpdateWasStarted = true;
                    // Setting the flag here keeps the following disconnect, as the device reboots,
                    // from showing the waiting label.
                    blastShieldInterface.showBlastShield("Updating firmware", true);
                }));
            }
            else if (paramDefs[firmwareUpdateFailedParamIndex].groupID == groupID && paramDefs[firmwareUpdateFailedParamIndex].paramID == paramID)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    MessageBox.Show("Firmware Update failed. Please try again.");

                    // implies this is the end of the road and we don't want to show
                    // the "firmware updated" or "disconnect from device" messages.
                    firmwareUpdateWasStarted = false;
                }));
            }
            else if (paramDefs[tunerModeActiveStateParamIndex].groupID == groupID && paramDefs[tunerModeActiveStateParamIndex].paramID == paramID)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    assetCatalogPopup.IsOpen = false;
                }));
            }
            else if (paramDefs[presetDidChangeParamIndex].groupID == groupID && paramDefs[presetDidChangeParamIndex].paramID == paramID)
            {
                // update all UI's which reflect the selected preset 
                updateValuesFromEngine();
            }
            else if (paramDefs[engineInterfaceConnectedToDeviceParamIndex].groupID == groupID && paramDefs[engineInterfaceConnectedToDeviceParamIndex].paramID == paramID)
            {
                // The connection parameter must arrive as a bool; any other type is logged and
                // returns wrongValueType, the only non-success result this method gives.
                if (value is bool)
                {
                    if (Convert.ToBoolean(value))
                    {
                        // Tuner state is read before dispatching so the queued lambda only uses
                        // the captured value.
                        var tunerIsActive = EngineInterfaceUtils.tunerModeIsActive();

                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            volumeAssetParamEditorController.enable();
                            volumeAssetParamEditorController.syncToEngine();
                            volumeAssetParamEditorContainer.Opacity = 1.0;

                            waitingForDeviceLabel.Visibility = Visibility.Hidden;

                            if (tunerIsActive)
                            {
                                // close the tuner options if necessary.
                                assetCatalogPopup.IsOpen = false;
                            }
                        }));

                        // Called after queuing the lambda above; both use BeginInvoke on the same
                        // dispatcher at the same priority, so the volume enable runs before the
                        // full re-sync.
                        updateValuesFromEngine();
                    }
                    else
                    {
                        Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            // Dimming always happens on disconnect, but the waiting label and
                            // disabling only happen when no firmware update is in progress.
                            volumeAssetParamEditorContainer.Opacity = 0.4;

                            // if we just disconnected and we don't have the "disconnecting due to firmware update"
                            // UI up, show the waiting label and disable the volume control.
                            if (!firmwareUpdateWasStarted)
                            {
                                waitingForDeviceLabel.Visibility = Visibility.Visible;
                                volumeAssetParamEditorController.disable();
                            }
                        }));
                    }
                }
                else
                {
                    Console.WriteLine("!!!THREditor.setParamValue: wrong value type received for group ID " + paramDefs[engineInterfaceConnectedToDeviceParamIndex].groupID + " and param ID " + paramDefs[engineInterfaceConnectedToDeviceParamIndex].paramID + "!!!");
                    return EngineInterfaceError.wrongValueType;
                }
            }
            else if (paramDefs[firmwareUpdateCompletedParamIndex].groupID == groupID && paramDefs[firmwareUpdateCompletedParamIndex].paramID == paramID)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    MessageBox.Show("The firmware was successfully transferred to your THR amp and THR is now reprogramming itself. THR will turn off automatically when the update is complete, at which time you may turn it back on.");
                    blastShieldInterface.hideBlastShield();
                    firmwareUpdateWasStarted = false;
                }));
            }
            else if (paramDefs[ampAssetParamIndex].groupID == groupID && paramDefs[ampAssetParamIndex].paramID == paramID)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // The incoming value is turned into the asset ID string that syncToAsset
                    // takes.
                    ampAssetParamEditorController.syncToAsset(value.ToString());
                }));
            }
            else if (paramDefs[highpassEnableParamIndex].groupID == groupID && paramDefs[highpassEnableParamIndex].paramID == paramID)
            {
                Application.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // Conversion happens inside the lambda on the UI thread; any positive value
                    // puts the switch on (index 1), anything else off (index 0), matching
                    // getCurrentIndex.
                    var paramValue = Convert.ToInt32(value);

                    if (paramValue > 0)
                    {
                        highpassSwitch.switchControlManager.setSwitchIndex(1);
                    }
                    else
                    {
                        highpassSwitch.switchControlManager.setSwitchIndex(0);
                    }
                }));
            }

            return EngineInterfaceError.success;
        }

        // ParamValueContainerInterface
        public object getParamValue(string groupID, string paramID)
        {
            // This container supplies no values of its own, so every request returns null.
            return null;
        }

        // ParamValueContainerInterface.
        public List<(string groupID, string paramID)> getParamDefs()
        {
            // Hands back the same list instance that setParamValue matches against, not a copy.
            return paramDefs;
        }

        // ParamValueContainerInterface.
        public string getUniqueIdentifier()
        {
            return guid;
        }
    }
}
