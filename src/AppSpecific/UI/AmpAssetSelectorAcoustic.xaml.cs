/*
 * Shows a rotary knob and five labelled indicator buttons for choosing one of the identifiers in
 * assets. It also shows a three-position switch with indicator buttons for the stereo imager type,
 * and keeps both controls in step with the engine through ParamValueServer. User input arrives
 * through the IndexInterface callbacks, each tagged with a childID that processIndex uses to pick
 * which visuals to update. The imager index is written to the server at once, but
 * sendValuesToEngine writes the asset only when it differs from lastAsset. Engine values arrive
 * through setParamValue and updateValuesFromEngine and are applied on the UI dispatcher.
 * paramValueEditState is shared by both paths: while it is underUIControl, incoming engine values
 * are ignored so they cannot move a control the user is working.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.Interfaces;

using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor;

namespace MainApplication.AppSpecific.UI
{
    public partial class AmpAssetSelectorAcoustic : UserControl, MainApplication.WindowsCommon.App.Interfaces.IndexInterface, ParamValueContainerInterface
    {
        // MARK: Internal Types

        private enum AmpCategory
        {
            modern,
            boutique,
            classic
        }

        // MARK: Member Variables

        Brush offTextColor;
        Brush onTextColor;
        Brush knobPositionTextColor;

        int currentIndex = 0;

        /// <summary>
        /// List order is the contract here: an identifier's position is both the knob step index
        /// and the index of the indicator button built for it in the constructor. For example, the
        /// identifier at position 2 goes with knob step 2 and the TUBE button.
        /// </summary>
        List<string> assets = new List<string> { "THR10_Aco_Condenser1LE", "THR10_Aco_Dynamic1LE", "THR10_Aco_Tube1LE", "THR10_Aco_Nylon1LE", "THR10_Flat_A" };

        KnobController knobController;
        SwitchController switchController;

        AmpAssetSelectorSwitchAcoustic switchView;
        /// <summary>
        /// The LED images are shared by every indicator button: the On image marks the button of
        /// the selected asset and the Off image marks all the others.
        /// </summary>
        BitmapImage currentTypeLEDOffImage = new BitmapImage(new Uri(@"pack://application:,,,/Graphics/Editor/LEDAmpOff@2x.png"));
        BitmapImage currentTypeLEDOnImage = new BitmapImage(new Uri(@"pack://application:,,,/Graphics/Editor/LEDAmpRed@2x.png"));
        BitmapImage ampAssetSelectorSwitchThumb = new BitmapImage(new Uri(@"pack://application:,,,/Graphics/Switch/SwitchThumbAmpAssetSelectorAcoustic.png"));
        /// <summary>
        /// Both lists hold their buttons in index order, which
        /// processPositionIndicatorButtonsWithIndex relies on when it compares a button's list
        /// position with the requested index.
        /// </summary>
        List<PositionIndicatorButton> knobPositionIndicatorButtons = new List<PositionIndicatorButton>();
        List<PositionIndicatorButton> switchPositionIndicatorButtons = new List<PositionIndicatorButton>();
        /// <summary>
        /// sendValuesToEngine writes only when these two differ, and engine-driven updates set both
        /// to the same value so that value is not sent back.
        /// </summary>
        string lastAsset = "";
        string currentAsset = "";

        /// <summary>
        /// A new value for each instance, returned from getUniqueIdentifier.
        /// </summary>
        string guid = Guid.NewGuid().ToString();
        /// <summary>
        /// Starts under engine control so the first values from the server are applied to the UI.
        /// </summary>
        ParamValueEditState paramValueEditState = ParamValueEditState.underEngineControl;

        /// <summary>
        /// These are positions in paramDefs, so each must match the order of the pairs below.
        /// </summary>
        int presetDidChangeParamIndex = 0;
        int ampAssetParamIndex = 1;
        int engineInterfaceConnectedToDeviceParamIndex = 2;
        int stereoImagerTypeAssetParamIndex = 3;

        /// <summary>
        /// The (group, param) pairs returned by getParamDefs, which setParamValue also compares
        /// against incoming values.
        /// </summary>
        List<(string, string)> paramDefs = new List<(string, string)> {
            ("systemState", "presetDidChange"),
            ("THRGroupAmp", "graphSlot_AssetEngineID"),
            ("systemState", "engineInterfaceConnectedToDevice"),
            ("THRGroupStereoImagerAcoustic", "StereoImagerType")
        };

        public AmpAssetSelectorAcoustic()
        {
            // Must run first, because the named containers and labels used below come from the
            // XAML.
            InitializeComponent();

            BrushConverter converter = new BrushConverter();
            onTextColor = (Brush)converter.ConvertFromString("#9B7148");
            offTextColor = (Brush)converter.ConvertFromString("#F4BB88");
            knobPositionTextColor = (Brush)converter.ConvertFromString("#F4BB88");

            // Each knob indicator button gets the index of its asset in assets and the childID
            // that processIndex routes to its button branch. Setting indexInterface sends the
            // button's clicks back to this control.
            PositionIndicatorButton condensorButton = new PositionIndicatorButton(28.0f, 28.0f, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(condensorButton);
            condensorButtonContainer.Children.Add(condensorButton);
            condensorButton.setTitle("CONDENSER", 10.0f);
            condensorButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            condensorButton.index = 0;
            condensorButton.childID = "knobPositionIndicatorButton";
            condensorButton.indexInterface = this;          

            PositionIndicatorButton dynamicButton = new PositionIndicatorButton(28.0f, 28.0f, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(dynamicButton);
            dynamicButtonContainer.Children.Add(dynamicButton);
            dynamicButton.setTitle("DYNAMIC", 10.0f);
            dynamicButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            dynamicButton.index = 1;
            dynamicButton.childID = "knobPositionIndicatorButton";
            dynamicButton.indexInterface = this;            

            PositionIndicatorButton tubeButton = new PositionIndicatorButton(28.0f, 28.0f, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(tubeButton);
            tubeButtonContainer.Children.Add(tubeButton);
            tubeButton.setTitle("TUBE", 10.0f);
            tubeButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            tubeButton.index = 2;
            tubeButton.childID = "knobPositionIndicatorButton";
            tubeButton.indexInterface = this;
           
            PositionIndicatorButton nylonStrButton = new PositionIndicatorButton(28.0f, 28.0f, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(nylonStrButton);
            nylonStringButtonContainer.Children.Add(nylonStrButton);
            nylonStrButton.setTitle("NYLON STR", 10.0f);
            nylonStrButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            nylonStrButton.index = 3;
            nylonStrButton.childID = "knobPositionIndicatorButton";
            nylonStrButton.indexInterface = this;
           
            PositionIndicatorButton flatButton = new PositionIndicatorButton(28.0f, 28.0f, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(flatButton);
            flatButtonContainer.Children.Add(flatButton);
            flatButton.setTitle("FLAT", 10.0f);
            flatButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            flatButton.index = 4;
            flatButton.childID = "knobPositionIndicatorButton";
            flatButton.indexInterface = this;

            // The knob
            KnobViewAmpAssetSelector knobView = new KnobViewAmpAssetSelector();
            knobContainer.Children.Add(knobView);
            knobController = knobView.knobControlManager;
            // There is one entry per asset, so knob step n matches assets[n]. The knob reports its
            // changes here under its own childID, which processIndex compares with
            // knobController.childID.
            List<float> positionData = new List<float> {0.0f, 21.0f, 45.0f, 70.0f, 96.0f};
            knobController.configure(0.0f, 270.0f, positionData, null, null);
            knobController.indexInterface = this; 

            // The switch position indicator buttons
            PositionIndicatorButton normalButton = new PositionIndicatorButton(0.0f, 0.0f, 0, PositionIndicatorButton.PositionIndicatorLayoutType.noImage);
            switchPositionIndicatorButtons.Add(normalButton);
            normalButtonContainer.Children.Add(normalButton);
            normalButton.setTitle("", 10.0f);
            normalButton.setActiveState(false, currentTypeLEDOffImage, offTextColor);
            normalButton.index = 0;
            normalButton.childID = "switchIndicatorButton";
            normalButton.indexInterface = this;

            PositionIndicatorButton wideButton = new PositionIndicatorButton(0.0f, 0.0f, 0, PositionIndicatorButton.PositionIndicatorLayoutType.noImage);
            switchPositionIndicatorButtons.Add(wideButton);
            wideButtonContainer.Children.Add(wideButton);
            wideButton.setTitle("", 10.0f);
            wideButton.setActiveState(false, currentTypeLEDOffImage, offTextColor);
            wideButton.index = 1;
            wideButton.childID = "switchIndicatorButton";
            wideButton.indexInterface = this;

            PositionIndicatorButton widerButton = new PositionIndicatorButton(0.0f, 0.0f, 0, PositionIndicatorButton.PositionIndicatorLayoutType.noImage);
            switchPositionIndicatorButtons.Add(widerButton);
            widerButtonContainer.Children.Add(widerButton);
            widerButton.setTitle("", 10.0f);
            widerButton.setActiveState(false, currentTypeLEDOffImage, offTextColor);
            widerButton.index = 2;
            widerButton.childID = "switchIndicatorButton";
            widerButton.indexInterface = this;

            // The Switch
            AmpAssetSelectorSwitchAcoustic switchView = new AmpAssetSelectorSwitchAcoustic();
            switchContainer.Children.Add(switchView);
            switchController = switchView.switchControlManager;
            switchView.switchThumb.Source = ampAssetSelectorSwitchThumb;

            // processIndex matches this exact string, so it must stay the same as the string in
            // that method.
            switchController.usesOnOffLabel = false;
            switchController.isHorizontal = true;
            switchController.childID = "theSwitch";
            switchController.indexInterface = this; 

            this.switchView = switchView;

            // Start setting/getting data
            ParamValueServer.Instance.register(this);
        }

        /// <summary>
        /// An unknown identifier gives an IndexOf result of -1 and leaves the UI untouched. A known
        /// one moves the knob, the buttons and both asset fields together; setting lastAsset equal
        /// to currentAsset keeps sendValuesToEngine from echoing this engine value back.
        /// </summary>
        private void configureUIForAssetIdentifier(string assetIdentifier)
        {
            int indexOfIdentifier = assets.IndexOf(assetIdentifier);
            if(indexOfIdentifier >= 0 && indexOfIdentifier < assets.Count()) 
            {
                knobController.setStepIndex(indexOfIdentifier);
                processPositionIndicatorButtonsWithIndex(indexOfIdentifier);
                lastAsset = currentAsset = assetIdentifier;
            }
        }

        /// <summary>
        /// Reads the asset under the knob's current step and moves the previous one into lastAsset.
        /// Choosing the step that is already selected leaves the two fields equal, so nothing is
        /// sent. If the step falls outside the list, both fields stay as they were.
        /// </summary>
        private void calcCurrentAsset()
        {
            if(knobController.currentPositionIndex >= 0 && knobController.currentPositionIndex < assets.Count())
            {
                lastAsset = currentAsset;
                currentAsset = assets[knobController.currentPositionIndex]; 
            }
        }

        /// <summary>
        /// Lights only the button whose list position equals index, so an index outside 0 to 4
        /// turns every button off.
        /// </summary>
        private void processPositionIndicatorButtonsWithIndex(int index)
        {
            int i=0;
            foreach (PositionIndicatorButton positionIndicatorButton in knobPositionIndicatorButtons)
            {
                if(index == i)
                {
                    positionIndicatorButton.setActiveState(true, currentTypeLEDOnImage, knobPositionTextColor);
                }
                else
                {
                   positionIndicatorButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
                }
                i++;
            }
        }

        /// <summary>
        /// Index 0 highlights normalLabel and 1 highlights wideLabel. Any other value, including
        /// negatives or values above 2, highlights widerLabel.
        /// </summary>
        private void processImagerSwitchWithIndex(int index)
        {
            if(index == 0)
            {
                normalLabel.Foreground = onTextColor;
                wideLabel.Foreground = offTextColor;
                widerLabel.Foreground = offTextColor;
            }
            else if(index == 1)
            {
                normalLabel.Foreground = offTextColor;
                wideLabel.Foreground = onTextColor;
                widerLabel.Foreground = offTextColor;
            }
            else
            {
                normalLabel.Foreground = offTextColor;
                wideLabel.Foreground = offTextColor;
                widerLabel.Foreground = onTextColor;
            }
        }

        /// <summary>
        /// Routes a change by the childID of its source. The knob has already moved itself, so its
        /// branch only updates the buttons and the asset. A button click must also move the knob
        /// before calcCurrentAsset, which reads knobController.currentPositionIndex. Imager changes
        /// are written to the server right away, while the asset waits for sendValuesToEngine. A
        /// childID that matches no branch changes nothing.
        /// </summary>
        private void processIndex(int index, string childID)
        {
            if(String.Equals(childID, knobController.childID))
            {
                processPositionIndicatorButtonsWithIndex(index);
                calcCurrentAsset();
            }
            else if(String.Equals(childID, "theSwitch"))
            {
                processImagerSwitchWithIndex(index);
                ParamValueServer.Instance.setIntParamValue(paramDefs[stereoImagerTypeAssetParamIndex].Item1, paramDefs[stereoImagerTypeAssetParamIndex].Item2, index);
            }
            else if(String.Equals(childID, "knobPositionIndicatorButton"))
            {
                processPositionIndicatorButtonsWithIndex(index);
                // Must come before calcCurrentAsset, or the asset would be read from the knob's
                // old step.
                knobController?.setStepIndex(index);
                calcCurrentAsset();
            }
            else if(String.Equals(childID, "switchIndicatorButton"))
            {
                processImagerSwitchWithIndex(index);
                switchController?.setSwitchIndex(index);
                ParamValueServer.Instance.setIntParamValue(paramDefs[stereoImagerTypeAssetParamIndex].Item1, paramDefs[stereoImagerTypeAssetParamIndex].Item2, index);
            }
        }

        // MARK: IndexInterface Implementation

        public int getCurrentIndex(string childID)
        {
            // Returns the same value for every childID.
            return currentIndex;
        }

        /// <summary>
        /// Holds UI control for the whole update so that setParamValue ignores engine values
        /// arriving meanwhile, then hands control back to the engine.
        /// </summary>
        public void indexChanged(int index, string childID)
        {
            setEditState(ParamValueEditState.underUIControl);
            processIndex(index, childID);

            sendValuesToEngine();
            setEditState(ParamValueEditState.underEngineControl);
        }

        /// <summary>
        /// Refuses a second capture and returns false while the UI already holds control; otherwise
        /// it takes control until releaseCapture.
        /// </summary>
        public bool requestCapture(string childID)
        {
            if(paramValueEditState == ParamValueEditState.underUIControl)
            {
                return false; 
            }

            setEditState(ParamValueEditState.underUIControl);
            return true;
        }

        public void releaseCapture()
        {
            // Sends the asset chosen during the capture, if it changed, before engine values are
            // allowed to update the UI again.
            sendValuesToEngine();
            setEditState(ParamValueEditState.underEngineControl);
        }

        // MARK: ParamValueContainerInterface Implementation

        public void updateValuesFromEngine()
        {
            // Both values are read on the calling thread, and only the UI changes are queued to
            // the dispatcher, which runs them asynchronously.
            string theAsset = ParamValueServer.Instance.getStringParamValue(paramDefs[ampAssetParamIndex].Item1, paramDefs[ampAssetParamIndex].Item2);
            int theImagerIndex = ParamValueServer.Instance.getIntParamValue(paramDefs[stereoImagerTypeAssetParamIndex].Item1, paramDefs[stereoImagerTypeAssetParamIndex].Item2);

            Application.Current.Dispatcher.BeginInvoke(
            new Action(() => {
                // An identifier not in assets leaves the knob and buttons as they were, but the
                // imager switch is still updated.
                configureUIForAssetIdentifier(theAsset);  

                processImagerSwitchWithIndex(theImagerIndex);
                switchController?.setSwitchIndex(theImagerIndex);
            }));                 
        }

        public void processPostRegistration()
        {
        }

        public void sendValuesToEngine()
        {
            // For example, clicking the button that is already lit sets lastAsset and currentAsset
            // to the same identifier, so nothing is written.
            if(lastAsset == currentAsset)return;
            ParamValueServer.Instance.setStringParamValue(paramDefs[ampAssetParamIndex].Item1, paramDefs[ampAssetParamIndex].Item2, currentAsset);         
        }

        public void setEditState(ParamValueEditState editState)
        {
            paramValueEditState = editState;
        }

        /// <summary>
        /// While the UI holds control, every value is ignored and successIgnored is returned. A
        /// preset change or a device-connection change makes the control reread both of its
        /// parameters, and direct asset and imager updates are applied on the dispatcher. Pairs not
        /// in paramDefs fall through and still return success.
        /// </summary>
        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {
            if(paramValueEditState == ParamValueEditState.underUIControl)
            {
                return EngineInterfaceError.successIgnored;
            }
            else if((groupID == paramDefs[presetDidChangeParamIndex].Item1) && (paramID == paramDefs[presetDidChangeParamIndex].Item2)) 
            {
                updateValuesFromEngine();
            }
            else if((groupID == paramDefs[engineInterfaceConnectedToDeviceParamIndex].Item1) && (paramID == paramDefs[engineInterfaceConnectedToDeviceParamIndex].Item2)) 
            {
                updateValuesFromEngine();
            }
            else if((groupID == paramDefs[ampAssetParamIndex].Item1) && (paramID == paramDefs[ampAssetParamIndex].Item2)) 
            {
                Application.Current.Dispatcher.BeginInvoke(
                new Action(() => {
                    configureUIForAssetIdentifier(value.ToString());
                }));                 
            }
            else if((groupID == paramDefs[stereoImagerTypeAssetParamIndex].Item1) && (paramID == paramDefs[stereoImagerTypeAssetParamIndex].Item2)) 
            {              
                Application.Current.Dispatcher.BeginInvoke(
                new Action(() => {
                    // The boxed value is converted to an int for both the labels and the switch
                    // position.
                    processImagerSwitchWithIndex(Convert.ToInt32(value));
                    switchController?.setSwitchIndex(Convert.ToInt32(value));  
                }));                 
            }
            return EngineInterfaceError.success;
        }

        public Object getParamValue(string groupID, string paramID)
        {
            // This control serves no parameter values.
            return null;
        }

        public List<(string, string)> getParamDefs()
        {
            return paramDefs;
        }

        public string getUniqueIdentifier()
        {
            return guid;
        }
    }
}
