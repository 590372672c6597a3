/*
 * Mirrors engine parameter values in an editor made of amp, cabinet, volume, compressor, gate and
 * effect controls. The constructor builds the child editors and registers the control with
 * ParamValueServer. The server then pushes values into setParamValue, which matches each (groupID,
 * paramID) pair against paramDefs by index and posts the UI changes to the dispatcher.
 * updateValuesFromEngine pulls the current amp and cabinet asset strings and refreshes the
 * dependent controls. The owner must assign blastShieldInterface before firmware-update params
 * arrive, and must call prepareForDestruction before discarding the control so that the server and
 * the child editors drop their registrations.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MainApplication.WindowsCommon.EngineInterface.DataModel.API_V3;
using MainApplication.WindowsCommon.GraphEditor.AssetCatalog;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor;
using MainApplication.WindowsCommon.EngineInterface.DataModel;
using MainApplication.WindowsCommon.Utilities;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.Interfaces;
using MainApplication.WindowsCommon;
using MainApplication.WindowsCommon.App.Interfaces;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for THREditorTM.xaml
    /// </summary>
    public partial class THREditorTM : UserControl, ParamValueContainerInterface
    {
        /// <summary>
        /// Assigned by the owner and used only in setParamValue, to show the shield when a firmware
        /// update starts and hide it when the update completes; it is dereferenced without a null
        /// check.
        /// </summary>
        public BlastShieldInterface blastShieldInterface;

        private bool isConnectedToTHRAcoustic;
        /// <summary>
        /// Set true when a firmware update starts and false when it fails or completes; while true,
        /// a disconnect does not show waitingForDeviceLabel.
        /// </summary>
        private bool firmwareUpdateWasStarted;

        /// <summary>
        /// Created once per instance in the constructor and returned by getUniqueIdentifier, so two
        /// editors never share an identifier.
        /// </summary>
        private string guid;

        /// <summary>
        /// Every index names a position in paramDefs, so the values must follow that list's order;
        /// this one is never assigned and keeps its default 0, which is the position of the
        /// engineInterfaceConnectedToDevice entry.
        /// </summary>
        private int engineInterfaceConnectedToDeviceParamIndex;
        private int firmwareUpdateStartedParamIndex;
        private int firmwareUpdateFailedParamIndex;
        private int firmwareUpdateCompletedParamIndex;
        private int cabinetAssetParamIndex;
        private int ampAssetParamIndex;
        private int presetDidChangeParamIndex;
        private int tunerModeActiveStateParamIndex;

        /// <summary>
        /// Shown in ampAssetSelectorContainer; no other member uses this reference after
        /// construction.
        /// </summary>
        private AmpAssetSelectorTM ampAssetSelector;
        /// <summary>
        /// Knob editor for the amp group; it is re-synced to whichever amp asset ID the engine
        /// reports.
        /// </summary>
        private KnobAssetParamEditorController knobAssetParamEditorController;

        private KnobAssetParamEditorController volumeAssetParamEditorController;

        /// <summary>
        /// Stays null when the cabinets category is not found at construction time.
        /// </summary>
        private AssetCatalogController cabinetAssetCatalogController;

        /// <summary>
        /// The compressor and gate editors are always created; the effect, echo and reverb editors
        /// stay null when their asset category is missing.
        /// </summary>
        private KnobGraphSlotEditorTM compressorEditor;
        private KnobGraphSlotEditorTM gateEditor;
        private KnobGraphSlotEditorTM dynamicEffectEditor;

        private KnobGraphSlotEditorTM echoEditor;
        private KnobGraphSlotEditorTM reverbEditor;

        //should be class properties (i.e. not static) so that each editor (object of this class) can have different values
        private List<(string groupID, string paramID)> paramDefs = new List<(string groupID, string paramID)>
        {
            ("systemState", "engineInterfaceConnectedToDevice"), // THRG_EngineInterfaceState_ConnectedToDevice_Param
            ("systemState", "firmwareUpdateStarted"), // THRG_EngineInterfaceState_FirmwareUpdateStarted_Param
            ("systemState", "firmwareUpdateFailed"), // THRG_EngineInterfaceState_FirmwareUpdateFailed_Param
            ("systemState", "firmwareUpdateCompleted"), // THRG_EngineInterfaceState_FirmwareUpdateCompleted_Param
            ("THRGroupCab","speakerSimulatorAsset"), // cabinetAssetParamIndex
            ("THRGroupAmp","graphSlot_AssetEngineID"), // THRTM_AmpEditor_AmpAssetEngineID_Param
            ("systemState","presetDidChange"), // THRG_EngineInterfaceState_PresetDidChange_Param
            ("systemState","tunerModeActiveState") // extra ParamValueContainer param created to hide Asset Selector flyout control when tuner mode is active
        };


        /// <summary>
        /// Builds every child editor in a fixed order, and only the cabinet catalog and the three
        /// category-backed effect editors depend on AppDataModel lookups succeeding.
        /// </summary>
        public THREditorTM(bool isConnectedToTHRAcoustic)
        {
            //set Guid value right away so that UILoader can use this as a key to save a reference to this object
            guid = Guid.NewGuid().ToString();

            //set indexes for more readable look-ups
            firmwareUpdateStartedParamIndex = 1;
            // Worked example: index 5 selects ("THRGroupAmp", "graphSlot_AssetEngineID"), so
            // setParamValue treats that pair as the amp asset change.
            firmwareUpdateFailedParamIndex = 2;
            firmwareUpdateCompletedParamIndex = 3;
            cabinetAssetParamIndex = 4;
            ampAssetParamIndex = 5;
            presetDidChangeParamIndex = 6;
            tunerModeActiveStateParamIndex = 7;


            // Must run before any named XAML element is touched, such as waitingForDeviceLabel and
            // the editor containers below.
            this.InitializeComponent();
            this.isConnectedToTHRAcoustic = isConnectedToTHRAcoustic;

            this.waitingForDeviceLabel.Visibility = Visibility.Hidden;
            // From here the server can route values for the paramDefs entries to setParamValue;
            // prepareForDestruction undoes this with unregisterContainer.
            ParamValueServer.Instance.register(this);



            // AmpAssetSelector
            this.ampAssetSelector = new AmpAssetSelectorTM();
            this.ampAssetSelectorContainer.Children.Add(this.ampAssetSelector);



            // AmpAsset Controls

            // create and configure amp asset param editor controller
            this.knobAssetParamEditorController = new KnobAssetParamEditorController();
            this.ampAssetParamEditorContainer.Children.Add(this.knobAssetParamEditorController);
            // Every knob editor in this control, whether it gets the tuple or goes through
            // configure, uses the same pair of size values.
            this.knobAssetParamEditorController.uIConfigurationData = (55.6f, 105.0f);
            // radius = 105, top = 105 + gap, diameter = 210
            this.knobAssetParamEditorController.groupID = "THRGroupAmp";
            // Starts with this amp asset; updateValuesFromEngine and the amp branch of
            // setParamValue replace it with the engine's value.
            this.knobAssetParamEditorController.syncToAsset("THRTM_AmpREI7075K");


            // Setup Cabinet Selector

            // create and configure cabinet asset catalog
            var cabinetsCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("cabinetsCategory");
            // Without the category, no catalog view is added and cabinetAssetCatalogController
            // stays null.
            if (cabinetsCategory != null) {
                AssetCatalogView assetCatalogView = new AssetCatalogView();
                cabinetAssetCatalogController = assetCatalogView.assetCatalogController;
                // Gives the catalog the cabinet assets with "Vintage4x12" as the default under the
                // THRGroupCab group; the customParamID below matches the paramDefs entry at
                // cabinetAssetParamIndex.
                this.cabinetAssetCatalogController.setAssets(cabinetsCategory.assets, "Vintage4x12", "THRGroupCab");
                cabinetAssetCatalogController.customParamID = "speakerSimulatorAsset";

                // speed up animations to 0 for cabinet catalog
                this.cabinetAssetCatalogController.animationDurSiblingAutoPositionDuringDrag = TimeSpan.FromSeconds(0.0);
                this.cabinetAssetCatalogController.animationDurViewPositionOnDragEnd = TimeSpan.FromSeconds(0.0);
                this.cabinetAssetCatalogController.animationDurViewDeleted = TimeSpan.FromSeconds(0.0);
                this.cabinetAssetCatalogController.animationDurNewChildHighlight = TimeSpan.FromSeconds(0.0);
                this.cabinetAssetCatalogController.animationDurSlotRecalc = TimeSpan.FromSeconds(0.0);
                this.cabinetAssetCatalogController.animationDurIncreaseValue = TimeSpan.FromSeconds(0.0);

                // The catalog view is hosted in popupGrid; cabinetButtonClicked opens
                // assetCatalogPopup and then scrolls this catalog.
                this.popupGrid.Children.Add(assetCatalogView);
            }



            //knob Volume controls
            this.volumeAssetParamEditorController = new KnobAssetParamEditorController();
            this.volumeAssetParamEditorContainer.Children.Add(this.volumeAssetParamEditorController);
            this.volumeAssetParamEditorController.uIConfigurationData = (55.6f, 105.0f);
            // radius = 105, top = 105 + gap, diameter = 210
            this.volumeAssetParamEditorController.groupID = "THRIIGroupVolume";
            this.volumeAssetParamEditorController.syncToAsset("masterVolumeControlsTHR2");

            // This is only an initial snapshot: connection changes later re-enable or dim the knob
            // through setParamValue and updateValuesFromEngine.
            bool isConnectedToDevice = EngineInterfaceUtils.isConnectedToDevice();
            this.volumeAssetParamEditorController.IsEnabled = isConnectedToDevice;
            //knob opacity is helpful for light theme and touch UIs where IsEnabled isn't sufficient
            if (!isConnectedToDevice) {
                // 0.4 opacity dims the volume knob while no device is connected, and 1.0 restores
                // it.
                this.volumeAssetParamEditorContainer.Opacity = 0.4f;
            } else {
                this.volumeAssetParamEditorContainer.Opacity = 1.0f;
            }



            //COMPRESSOR controls
            compressorEditor = new KnobGraphSlotEditorTM();
            compressorAssetParamEditorContainer.Children.Add(compressorEditor);
            // A null category is passed here, and these two editors are created whatever
            // AppDataModel returns.
            compressorEditor.configure("COMPRESSOR", "THRGroupFX1Compressor", null, 55.6f, 105.0f);

            //GATE controls
            gateEditor = new KnobGraphSlotEditorTM();
            gateAssetParamEditorContainer.Children.Add(gateEditor);
            gateEditor.configure("GATE", "THRGroupGate", null, 55.6f, 105.0f);

            //EFFECT controls
            var dynamicEffectAssetCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("effectTMCategory");
            if (dynamicEffectAssetCategory != null) {
                dynamicEffectEditor = new KnobGraphSlotEditorTM();
                effectAssetParamEditorContainer.Children.Add(dynamicEffectEditor);
                dynamicEffectEditor.configure("EFFECT", "THRGroupFX2Effect", dynamicEffectAssetCategory, 55.6f, 105.0f);
            }


            //ECHO controls
            var echoAssetCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("echoTMCategory");
            if (echoAssetCategory != null) {
                echoEditor = new KnobGraphSlotEditorTM();
                echoAssetParamEditorContainer.Children.Add(echoEditor);
                echoEditor.configure("DELAY", "THRGroupFX3EffectEcho", echoAssetCategory, 55.6f, 105.0f);
                // Overrides the popup height set by configure for this editor only.
                echoEditor.assetCatalogPopup.Height = 200; //reset because we have more items in TM
            }



            //REVERB controls
            var reverbAssetCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("reverbTMCategory");
            if (reverbAssetCategory != null) {
                reverbEditor = new KnobGraphSlotEditorTM();
                reverbAssetParamEditorContainer.Children.Add(reverbEditor);
                reverbEditor.configure("REVERB", "THRGroupFX4EffectReverb", reverbAssetCategory, 55.6f, 105.0f);
            }


        }


        /// <summary>
        /// Drops the server registration first, then tears down each child; the null checks cover
        /// the editors that were never created because their category was missing.
        /// </summary>
        public void prepareForDestruction()
        {
            ParamValueServer.Instance.unregisterContainer(this);

            if (this.knobAssetParamEditorController != null) {
                this.knobAssetParamEditorController.unregisterAllControls();
            }

            if (this.volumeAssetParamEditorController != null) {
                this.volumeAssetParamEditorController.unregisterAllControls();
            }

            if (this.compressorEditor != null) {
                compressorEditor.prepareForDestruction();
            }

            if (this.gateEditor != null) {
                gateEditor.prepareForDestruction();
            }

            if (this.dynamicEffectEditor != null) {
                dynamicEffectEditor.prepareForDestruction();
            }

            if (this.echoEditor != null) {
                echoEditor.prepareForDestruction();
            }

            if (this.reverbEditor != null) {
                reverbEditor.prepareForDestruction();
            }
        }


        //button clicked events
        public void cabinetButtonClicked(object sender, RoutedEventArgs e)
        {
            //first display the popup so that we can access the children Views
            this.assetCatalogPopup.IsOpen = true;
            //second scroll to the selected Asset. This causes Jump ISHA-1433 but is the best we can do at the moment
            var selectedIndex = cabinetAssetCatalogController.indexOfActiveSelectedSlot();
            // Only a positive index scrolls, so both the first slot and any zero or negative
            // result leave the list where it is.
            if (selectedIndex > 0) {
                cabinetAssetCatalogController.scrollChildIntoView(selectedIndex);
            }
        }


        private void updateSpeakerControlsForAmpAssetEngineID(string ampAssetEngineID)
        {
            // Nine specific amp asset IDs hide and disable the cabinet button, label and marker;
            // any other string, including null, takes the else branch and shows them.
            if (ampAssetEngineID == "THR30_JKBass2" || ampAssetEngineID == "THR10_Aco_Dynamic1" || ampAssetEngineID == "THR10_Flat_V" || ampAssetEngineID == "THR10_Bass_Mesa" || ampAssetEngineID == "THR10_Aco_Tube1" || ampAssetEngineID == "THR10_Flat_B" || ampAssetEngineID == "THR10_Bass_Eden_Marcus" || ampAssetEngineID == "THR10_Aco_Condenser1" || ampAssetEngineID == "THR10_Flat") {
                // disable speaker controls as these amp models don't have speakers
                cabinetButton.IsEnabled = false;
                cabinetButton.Opacity = 0;
                cabinetLabel.Visibility = Visibility.Hidden;
                cabinetMarker.Visibility = Visibility.Hidden;

                // Closes the cabinet popup so its catalog cannot stay open while its button is
                // hidden.
                this.assetCatalogPopup.IsOpen = false;
            }
            else {
                // enable speaker controls as model selected has a speaker
                cabinetButton.IsEnabled = true;
                cabinetButton.Opacity = 1.0;
                cabinetLabel.Visibility = Visibility.Visible;
                cabinetMarker.Visibility = Visibility.Visible;
            }
        }


        private void updateCabinetImageForCabinetAssetEngineID(string cabinetAssetEngineID)
        {
            // Looks up the category again on each call, and skips the whole update, selection and
            // scrolling included, when it is missing.
            var cabinetsCategory = AppDataModel.Instance.assetCategoryForAssetCategoryID("cabinetsCategory");
            if (cabinetsCategory != null) {
                foreach (var asset in cabinetsCategory.assets) {
                    // Every asset whose engineID matches updates the image and the label; if none
                    // matches, both keep their previous values, but the catalog selection below is
                    // still updated.
                    if (asset.engineID == cabinetAssetEngineID) {
                        // Prefers the graph-editor icon mapped from the catalog icon name and
                        // falls back to the asset's own iconName when the mapping returns null.
                        string graphEditorIconName = AppSpecificUtils.graphEditorIconNameForCatalogIconName(asset.iconName);
                        if (graphEditorIconName != null) {
                            this.buttonImage.Source = new BitmapImage(new Uri(AppSpecificUtils.uRIStringForAssetResourceName(graphEditorIconName)));
                        }
                        else {
                            this.buttonImage.Source = new BitmapImage(new Uri(AppSpecificUtils.uRIStringForAssetResourceName(asset.iconName)));
                        }
                        cabinetLabel.Text = asset.friendlyNameLong;
                        var bc = new BrushConverter();
                        // Sets the label to the fixed color #E6E6E6 whenever a matching asset is
                        // found.
                        cabinetLabel.Foreground = ((Brush)bc.ConvertFrom("#E6E6E6"));
                    }
                }
                // Marks the engine's cabinet as selected in the catalog, then scrolls to it by the
                // same positive-index rule used in cabinetButtonClicked.
                cabinetAssetCatalogController.updateAssetSelection(cabinetAssetEngineID);
                //scroll selected Asset into view
                var selectedIndex = cabinetAssetCatalogController.indexOfActiveSelectedSlot();
                if (selectedIndex > 0) {
                    cabinetAssetCatalogController.scrollChildIntoView(selectedIndex);
                }
            }
        }


        /// <summary>
        /// Reads both asset strings on the calling thread, so the posted action works with the
        /// values as they were at call time; setParamValue calls this on preset change and on
        /// reconnect.
        /// </summary>
        public void updateValuesFromEngine()
        {
            string theCabinetAsset = ParamValueServer.Instance.getStringParamValue(paramDefs[cabinetAssetParamIndex].groupID, paramDefs[cabinetAssetParamIndex].paramID);
            string theAmpAsset = ParamValueServer.Instance.getStringParamValue(paramDefs[ampAssetParamIndex].groupID, paramDefs[ampAssetParamIndex].paramID);

            //THR-3436: we want to update the UI immediately when this particular param arrives
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                this.updateSpeakerControlsForAmpAssetEngineID(theAmpAsset);
                this.updateCabinetImageForCabinetAssetEngineID(theCabinetAsset);
                // The amp knob syncs to the engine's values first and is then re-bound to the
                // current amp asset.
                this.knobAssetParamEditorController.syncToEngine();
                this.knobAssetParamEditorController.syncToAsset(theAmpAsset);

                // Repeats the constructor's enable and opacity rule so that a refresh also
                // reflects the current connection state.
                if (this.volumeAssetParamEditorController != null) {

                    bool isConnectedToDevice = EngineInterfaceUtils.isConnectedToDevice();
                    this.volumeAssetParamEditorController.IsEnabled = isConnectedToDevice;
                    //knob opacity is helpful for light theme and touch UIs where IsEnabled isn't sufficient
                    if (!isConnectedToDevice) {
                        this.volumeAssetParamEditorContainer.Opacity = 0.4f;
                    } else {
                        this.volumeAssetParamEditorContainer.Opacity = 1.0f;
                    }

                    this.volumeAssetParamEditorController.syncToEngine();
                }
            }));
        }


        //MARK: ParamValueContainerInterface methods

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
        /// Handles at most one branch per call, following the if/else order. Every unmatched pair
        /// returns success, and only a non-bool connection value returns wrongValueType. UI work is
        /// posted with BeginInvoke, so the method returns before the controls change.
        /// </summary>
        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {

            if (paramDefs[firmwareUpdateStartedParamIndex].groupID == groupID && paramDefs[firmwareUpdateStartedParamIndex].paramID == paramID) {

                //open blast shield indicating firmware update in progress
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    this.waitingForDeviceLabel.Visibility = Visibility.Hidden;
                    firmwareUpdateWasStarted = true;
                    blastShieldInterface.showBlastShield("Updating firmware", true);
                }));

            } else if (paramDefs[firmwareUpdateFailedParamIndex].groupID == groupID && paramDefs[firmwareUpdateFailedParamIndex].paramID == paramID) {

                //display error message
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    // Clearing the flag lets a later disconnect show the waiting label again.
                    MessageBox.Show("Firmware Update failed. Please try again.");
                    firmwareUpdateWasStarted = false;
                }));

            } else if (paramDefs[tunerModeActiveStateParamIndex].groupID == groupID && paramDefs[tunerModeActiveStateParamIndex].paramID == paramID) {
                // hide Asset Selector flyout when TunerTM is active
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    // Closes the cabinet flyout whenever this param arrives; its value is ignored.
                    this.assetCatalogPopup.IsOpen = false;
                }));
            } else if (paramDefs[presetDidChangeParamIndex].groupID == groupID && paramDefs[presetDidChangeParamIndex].paramID == paramID) {
                //do NOT use value of this param, it is a callback without meaningful value.
                this.updateValuesFromEngine();
            } else if (paramDefs[engineInterfaceConnectedToDeviceParamIndex].groupID == groupID && paramDefs[engineInterfaceConnectedToDeviceParamIndex].paramID == paramID) {

                // Any non-bool value, including null, takes the else branch and is rejected with
                // wrongValueType.
                if (value is bool) {
                    bool isConnected = Convert.ToBoolean(value);

                    if (isConnected) {
                        // capture this value to be synchronously accessible in UI thread below
                        bool tunerIsActive = EngineInterfaceUtils.tunerModeIsActive();

                        //ISHA-1435 update UI when app starts disconnected then connects
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {

                            // This reconnect path does not null-check
                            // volumeAssetParamEditorController, unlike updateValuesFromEngine.
                            this.volumeAssetParamEditorController.IsEnabled = true;
                            this.volumeAssetParamEditorContainer.Opacity = 1.0f;
                            this.waitingForDeviceLabel.Visibility = Visibility.Hidden;

                            // hide Asset Selector flyout when TunerTM is active even though we reconnect to Device #sanityParanoia
                            if (tunerIsActive) {
                                this.assetCatalogPopup.IsOpen = false;
                            }

                        }));

                        // Its refresh action is posted after the reconnect action above, so at
                        // equal dispatcher priority it runs second and sees the knob already
                        // enabled.
                        this.updateValuesFromEngine();

                    }
                    else {
                        Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                            this.volumeAssetParamEditorController.IsEnabled = false;
                            this.volumeAssetParamEditorContainer.Opacity = 0.4f;

                            // During a firmware update the waiting label stays hidden, because the
                            // update flow owns the screen through the blast shield.
                            if (!firmwareUpdateWasStarted) {
                                this.waitingForDeviceLabel.Visibility = Visibility.Visible;
                            }
                        }));
                    }
                }
                else {
                    System.Console.WriteLine("!!!THREditor.setParamValue: wrong value type received for group ID " + paramDefs[engineInterfaceConnectedToDeviceParamIndex].groupID + " and param ID " + paramDefs[engineInterfaceConnectedToDeviceParamIndex].paramID + "!!!");
                    return EngineInterfaceError.wrongValueType;
                }
            } else if (paramDefs[firmwareUpdateCompletedParamIndex].groupID == groupID && paramDefs[firmwareUpdateCompletedParamIndex].paramID == paramID) {

                //firmware update complete, close blast shield
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    MessageBox.Show("The firmware was successfully transferred to your THR amp and THR is now reprogramming itself. THR will turn off automatically when the update is complete, at which time you may turn it back on.");
                    // Closes the shield opened in the firmwareUpdateStarted branch and clears the
                    // flag.
                    blastShieldInterface.hideBlastShield();
                    firmwareUpdateWasStarted = false;
                }));
            } else if (paramDefs[ampAssetParamIndex].groupID == groupID && paramDefs[ampAssetParamIndex].paramID == paramID) {

                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    // The value is converted to a string on the UI thread, and the amp change
                    // drives both the cabinet control visibility and the amp knob's asset binding.
                    this.updateSpeakerControlsForAmpAssetEngineID(value.ToString());
                    this.knobAssetParamEditorController.syncToAsset(value.ToString());
                }));
            } else if (paramDefs[cabinetAssetParamIndex].groupID == groupID && paramDefs[cabinetAssetParamIndex].paramID == paramID) {

                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    // Updates only the cabinet image, label and catalog selection; the amp
                    // controls are left alone.
                    this.updateCabinetImageForCabinetAssetEngineID(value.ToString());
                }));
            }
            return EngineInterfaceError.success;
        }


        public object getParamValue(string groupID, string paramID)
        {
            // This container only receives values, so every query returns null.
            return null;
        }


        public List<(string groupID, string paramID)> getParamDefs()
        {
            // Returns the live list instance that setParamValue indexes, so callers must not
            // reorder it.
            return (paramDefs);
        }


        public string getUniqueIdentifier()
        {
            // Gives back the GUID created in the constructor, which stays fixed for the object's
            // lifetime.
            return (this.guid);
        }
    }
}
