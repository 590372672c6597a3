/*
 * A WPF control that picks one amp asset identifier from three lists of eight using a
 * three-position category switch and an eight-step knob, with LED indicator buttons and coloured
 * labels showing the choice. User input from the knob, the switch or any indicator button arrives
 * through indexChanged. That path updates the visuals, works out the identifier from the switch
 * position and knob step, and writes it to ParamValueServer. Engine changes arrive through
 * setParamValue, which finds the identifier in a list on the UI dispatcher and moves the switch,
 * knob and indicators to match. paramValueEditState gates the two directions: while it is
 * underUIControl, incoming engine values are ignored.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using MainApplication.WindowsCommon.App.Interfaces;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor;
using WindowsCommon.EngineInterface.Interfaces;
using WindowsCommon.EngineInterface;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for AmpAssetSelector.xaml
    /// </summary>

    public partial class AmpAssetSelector : System.Windows.Controls.UserControl, IndexInterface, ParamValueContainerInterface
    {
        /// <summary>
        /// Chooses the LED colour for the lit indicator: modern is green, boutique is blue, and
        /// classic is red (the default when nothing else matches).
        /// </summary>
        private enum AmpCategory
        {
            modern,
            boutique,
            classic
        }

        /// <summary>
        /// getCurrentIndex returns this value for every childID.
        /// </summary>
        int currentIndex = 0;

        /// <summary>
        /// Switch positions for each category: 0 modern, 1 boutique, 2 classic.
        /// processCategorySwitchWithIndex tests the literals 0 and 1 itself, so changing these
        /// numbers also means changing that method.
        /// </summary>
        private int modernAssetSwitchIndex = 0;
        private int boutiqueAssetSwitchIndex = 1;
        private int classicAssetSwitchIndex = 2;
        /// <summary>
        /// Position i in each list is the asset for knob step i and indicator button i (CLEAN,
        /// CRUNCH, LEAD, HI GAIN, SPECIAL, BASS, ACOUSTIC, FLAT). Each list must keep eight entries
        /// because the knob step is used directly as a list index. For example, "THR30_Blondie" is
        /// boutique index 2, so it sets switch 1, knob step 2 and a blue LEAD LED.
        /// </summary>
        private List<string> modernAssets = new List<string>() {
            "THR30_Carmen",
            "THR30_SR101",
            "THR10_Brit",
            "THR10X_Brown2",
            "THR30_Stealth",
            "THR30_JKBass2",
            "THR10_Aco_Dynamic1",
            "THR10_Flat_V",
        };

        private List<string> boutiqueAssets = new List<string>() {
            "THR10C_BJunior2",
            "THR10C_Mini",
            "THR30_Blondie",
            "THR30_FLead",
            "THR10X_South",
            "THR10_Bass_Mesa",
            "THR10_Aco_Tube1",
            "THR10_Flat_B",
        };

        private List<string> classicAssets = new List<string>() {
            "THR10C_Deluxe",
            "THR10C_DC30",
            "THR10_Lead",
            "THR10_Modern",
            "THR10X_Brown1",
            "THR10_Bass_Eden_Marcus",
            "THR10_Aco_Condenser1",
            "THR10_Flat"
        };

        /// <summary>
        /// Taken from the child views built in the constructor; every routing and lookup method
        /// reads their currentPositionIndex.
        /// </summary>
        private KnobController knobController;
        SwitchController switchController;
        private AmpAssetSelectorSwitch switchView;

        /// <summary>
        /// The off image is shared by every unlit indicator; only the lit button gets a coloured
        /// image.
        /// </summary>
        private BitmapImage currentTypeLEDOffImage = new BitmapImage(new Uri(@"pack://application:,,,/Graphics/Editor/LEDAmpOff@2x.png"));
        private BitmapImage currentTypeLEDOnImageBlue = new BitmapImage(new Uri(@"pack://application:,,,/Graphics/Editor/LEDAmpBlue@2x.png"));
        private BitmapImage currentTypeLEDOnImageRed = new BitmapImage(new Uri(@"pack://application:,,,/Graphics/Editor/LEDAmpRed@2x.png"));
        private BitmapImage currentTypeLEDOnImageGreen = new BitmapImage(new Uri(@"pack://application:,,,/Graphics/Editor/LEDAmpGreen@2x.png"));

        private BitmapImage ampAssetSelectorSwitchThumb = new BitmapImage(new Uri(@"pack://application:,,,/Graphics/Switch/SwitchThumbAmpAssetSelector.png"));

        /// <summary>
        /// Kept in index order, because processPositionIndicatorButtonsWithIndex matches the lit
        /// button by its position in this list.
        /// </summary>
        private List<PositionIndicatorButton> knobPositionIndicatorButtons = new List<PositionIndicatorButton>();
        private List<PositionIndicatorButton> switchPositionIndicatorButtons = new List<PositionIndicatorButton>();

        /// <summary>
        /// Empty until calcCurrentAsset runs; sendValuesToEngine sends whatever this holds at the
        /// time.
        /// </summary>
        private String currentAsset = "";

        /// <summary>
        /// New per instance and returned by getUniqueIdentifier, so each control registered with
        /// ParamValueServer has its own identity.
        /// </summary>
        private string guid = Guid.NewGuid().ToString();
        /// <summary>
        /// Starts under engine control so that values from the engine are applied to the UI.
        /// </summary>
        private ParamValueEditState paramValueEditState = ParamValueEditState.underEngineControl;
        /// <summary>
        /// These three indices select entries in paramDefs and must match the tuple order below.
        /// </summary>
        private int presetDidChangeParamIndex = 0;
        private int ampAssetParamIndex = 1;
        private int engineInterfaceConnectedToDeviceParamIndex = 2;
        /// <summary>
        /// Returned by getParamDefs; setParamValue compares incoming group and param IDs against
        /// these entries by index.
        /// </summary>
        private List<(string groupID, string paramID)> paramDefs = new List<(string groupID, string paramID)>()
        {
            ("systemState","presetDidChange"),
            ("THRGroupAmp","graphSlot_AssetEngineID"),
            ("systemState","engineInterfaceConnectedToDevice")
        };

        public AmpAssetSelector()
        {
            // Must run first, because the button, knob and switch containers used below come from
            // the XAML.
            InitializeComponent();

            // Each indicator's index equals its position in knobPositionIndicatorButtons and its
            // knob step. Its childID routes clicks in processIndex, and indexInterface connects it
            // back to this control.
            PositionIndicatorButton leftIndicatorButton0 = new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(leftIndicatorButton0);
            this.cleanButtonContainer.Children.Add(leftIndicatorButton0);
            leftIndicatorButton0.setTitle("CLEAN", 10);
            leftIndicatorButton0.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            leftIndicatorButton0.index = 0;
            leftIndicatorButton0.childID = "knobPositionIndicatorButton";
            leftIndicatorButton0.indexInterface = this;

            PositionIndicatorButton leftIndicatorButton1 = new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(leftIndicatorButton1);
            this.crunchButtonContainer.Children.Add(leftIndicatorButton1);
            leftIndicatorButton1.setTitle("CRUNCH", 10);
            leftIndicatorButton1.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            leftIndicatorButton1.index = 1;
            leftIndicatorButton1.childID = "knobPositionIndicatorButton";
            leftIndicatorButton1.indexInterface = this;

            PositionIndicatorButton leftIndicatorButton2 = new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(leftIndicatorButton2);
            this.leadButtonContainer.Children.Add(leftIndicatorButton2);
            leftIndicatorButton2.setTitle("LEAD", 10);
            leftIndicatorButton2.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            leftIndicatorButton2.index = 2;
            leftIndicatorButton2.childID = "knobPositionIndicatorButton";
            leftIndicatorButton2.indexInterface = this;

            PositionIndicatorButton leftIndicatorButton3 = new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(leftIndicatorButton3);
            this.highGainButtonContainer.Children.Add(leftIndicatorButton3);
            leftIndicatorButton3.setTitle("HI GAIN", 10);
            leftIndicatorButton3.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            leftIndicatorButton3.index = 3;
            leftIndicatorButton3.childID = "knobPositionIndicatorButton";
            leftIndicatorButton3.indexInterface = this;

            PositionIndicatorButton leftIndicatorButton4 = new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(leftIndicatorButton4);
            this.specialButtonContainer.Children.Add(leftIndicatorButton4);
            leftIndicatorButton4.setTitle("SPECIAL", 10);
            leftIndicatorButton4.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            leftIndicatorButton4.index = 4;
            leftIndicatorButton4.childID = "knobPositionIndicatorButton";
            leftIndicatorButton4.indexInterface = this;

            // The right-hand column continues the numbering at 5, so BASS, ACOUSTIC and FLAT line
            // up with entries 5 to 7 of each asset list.
            PositionIndicatorButton rightIndicatorButton0 = new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.rightText);
            knobPositionIndicatorButtons.Add(rightIndicatorButton0);
            this.bassButtonContainer.Children.Add(rightIndicatorButton0);
            rightIndicatorButton0.setTitle("BASS", 10);
            rightIndicatorButton0.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            rightIndicatorButton0.index = 5;
            rightIndicatorButton0.childID = "knobPositionIndicatorButton";
            rightIndicatorButton0.indexInterface = this;

            PositionIndicatorButton rightIndicatorButton1 = new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.rightText);
            knobPositionIndicatorButtons.Add(rightIndicatorButton1);
            this.acousticButtonContainer.Children.Add(rightIndicatorButton1);
            rightIndicatorButton1.setTitle("ACOUSTIC", 10);
            rightIndicatorButton1.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            rightIndicatorButton1.index = 6;
            rightIndicatorButton1.childID = "knobPositionIndicatorButton";
            rightIndicatorButton1.indexInterface = this;

            PositionIndicatorButton rightIndicatorButton2 = new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.rightText);
            knobPositionIndicatorButtons.Add(rightIndicatorButton2);
            this.flatButtonContainer.Children.Add(rightIndicatorButton2);
            rightIndicatorButton2.setTitle("FLAT", 10);
            rightIndicatorButton2.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            rightIndicatorButton2.index = 7;
            rightIndicatorButton2.childID = "knobPositionIndicatorButton";
            rightIndicatorButton2.indexInterface = this;

            KnobViewAmpAssetSelector knobView = new KnobViewAmpAssetSelector();
            this.knobContainer.Children.Add(knobView);

            knobController = knobView.knobControlManager;
            // One angle per step within the 0 to 270 range, eight in all to match the eight assets
            // per list; step i selects list entry i.
            List<float> steps = new List<float>() { 0, 24, 50, 75, 102, 198, 225, 249 };
            this.knobController.configure(0, 270, steps, null, null);
            this.knobController.indexInterface = this;

            // Unlabelled hit targets over the category labels. Indices 0 to 2 match the switch
            // positions, so clicking one selects that category.
            PositionIndicatorButton indexButton0 = new PositionIndicatorButton(0, 0, 0, PositionIndicatorButton.PositionIndicatorLayoutType.noImage);
            switchPositionIndicatorButtons.Add(indexButton0);
            this.modernButtonContainer.Children.Add(indexButton0);
            indexButton0.setTitle("", 10);
            indexButton0.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            indexButton0.index = 0;
            indexButton0.childID = "switchIndicatorButton";
            indexButton0.indexInterface = this;

            PositionIndicatorButton indexButton1 = new PositionIndicatorButton(0, 0, 0, PositionIndicatorButton.PositionIndicatorLayoutType.noImage);
            switchPositionIndicatorButtons.Add(indexButton1);
            this.boutiqueButtonContainer.Children.Add(indexButton1);
            indexButton1.setTitle("", 10);
            indexButton1.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            indexButton1.index = 1;
            indexButton1.childID = "switchIndicatorButton";
            indexButton1.indexInterface = this;

            PositionIndicatorButton indexButton2 = new PositionIndicatorButton(0, 0, 0, PositionIndicatorButton.PositionIndicatorLayoutType.noImage);
            switchPositionIndicatorButtons.Add(indexButton2);
            this.classicButtonContainer.Children.Add(indexButton2);
            indexButton2.setTitle("", 10);
            indexButton2.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
            indexButton2.index = 2;
            indexButton2.childID = "switchIndicatorButton";
            indexButton2.indexInterface = this;

            // This local shadows the field of the same name; the field is assigned from it further
            // down.
            AmpAssetSelectorSwitch switchView = new AmpAssetSelectorSwitch();
            this.switchContainer.Children.Add(switchView);
            switchController = switchView.switchControlManager;
            switchView.switchThumb.Source = ampAssetSelectorSwitchThumb;

            switchController.usesOnOffLabel = false;
            switchController.isHorizontal = true;
            // The string "theSwitch" is what processIndex compares against to recognise switch
            // moves.
            switchController.childID = "theSwitch";
            switchController.indexInterface = this;

            this.switchView = switchView;

            // Registration comes after every controller and button exists, since setParamValue and
            // updateValuesFromEngine use them.
            ParamValueServer.Instance.register(this);
        }

        /// <summary>
        /// Searches the modern, then boutique, then classic list and uses the first match. An
        /// identifier in none of them leaves the UI unchanged. On a match it sets switch and knob
        /// positions, then labels and LEDs, without sending anything to the engine.
        /// </summary>
        private void configureUIForAssetIdentifier(string assetIdentifier)
        {
            int mIndex = this.modernAssets.IndexOf(assetIdentifier);
            if (mIndex >= 0)
            {
                switchController.setSwitchIndex(modernAssetSwitchIndex);
                knobController.setStepIndex(mIndex);
                processCategorySwitchWithIndex(modernAssetSwitchIndex);
                processPositionIndicatorButtonsWithIndex(mIndex, AmpCategory.modern);
                return;
            }

            int bIndex = this.boutiqueAssets.IndexOf(assetIdentifier);
            if (bIndex >= 0)
            {
                switchController.setSwitchIndex(boutiqueAssetSwitchIndex);
                knobController.setStepIndex(bIndex);
                processCategorySwitchWithIndex(boutiqueAssetSwitchIndex);
                processPositionIndicatorButtonsWithIndex(bIndex, AmpCategory.boutique);
                return;
            }

            int cIndex = this.classicAssets.IndexOf(assetIdentifier);
            if (cIndex >= 0)
            {
                switchController.setSwitchIndex(classicAssetSwitchIndex);
                knobController.setStepIndex(cIndex);
                processCategorySwitchWithIndex(classicAssetSwitchIndex);
                processPositionIndicatorButtonsWithIndex(cIndex, AmpCategory.classic);
                return;
            }
        }

        /// <summary>
        /// Combines the switch position (list) and the knob step (index), e.g. switch 2 with step 3
        /// gives "THR10_Modern". If the switch position matches no category, currentAsset keeps its
        /// previous value.
        /// </summary>
        private void calcCurrentAsset()
        {
            if (classicAssetSwitchIndex == switchController.currentPositionIndex)
            {
                currentAsset = classicAssets[knobController.currentPositionIndex];
            }
            else if (modernAssetSwitchIndex == switchController.currentPositionIndex)
            {
                currentAsset = modernAssets[knobController.currentPositionIndex];
            }
            else if (boutiqueAssetSwitchIndex == switchController.currentPositionIndex)
            {
                currentAsset = boutiqueAssets[knobController.currentPositionIndex];
            }
        }

        /// <summary>
        /// Lights exactly the button whose position equals index in the category colour and turns
        /// the rest off. An index outside 0 to 7 leaves every button unlit.
        /// </summary>
        private void processPositionIndicatorButtonsWithIndex(int index, AmpCategory category)
        {
            BitmapImage img = currentTypeLEDOffImage;

            if (category == AmpCategory.modern)
            {
                img = currentTypeLEDOnImageGreen;
            }
            else if (category == AmpCategory.boutique)
            {
                img = currentTypeLEDOnImageBlue;
            }
            else if (category == AmpCategory.classic)
            {
                img = currentTypeLEDOnImageRed;
            }

            // Counts positions in parallel with the foreach, because the buttons are matched by
            // list position rather than by their own index field.
            int localIndex = 0;
            foreach (PositionIndicatorButton knobPositionIndicatorButton in knobPositionIndicatorButtons)
            {
                if (index == localIndex)
                {
                    knobPositionIndicatorButton.setActiveState(true, img, Brushes.Black);
                }
                else
                {
                    knobPositionIndicatorButton.setActiveState(false, currentTypeLEDOffImage, Brushes.Black);
                }
                localIndex += 1;
            }
        }

        /// <summary>
        /// Highlights one category label in the light colour and dims the other two. Any index
        /// other than 0 or 1 highlights classic.
        /// </summary>
        private void processCategorySwitchWithIndex(int index)
        {
            if (0 == index)
            {
                this.modernLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F8E3C7"));
                this.boutiqueLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7B6143"));
                this.classicLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7B6143"));
            }
            else if (1 == index)
            {
                this.modernLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7B6143"));
                this.boutiqueLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F8E3C7"));
                this.classicLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7B6143"));
            }
            else
            {
                this.modernLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7B6143"));
                this.boutiqueLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7B6143"));
                this.classicLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#F8E3C7"));
            }
        }

        /// <summary>
        /// Updates the visuals for an input from one of four sources, identified by childID.
        /// Category defaults to classic when no switch index matches. Knob and switch moves only
        /// refresh the visuals, because those controls have already moved. Indicator clicks also
        /// move the knob or switch to match.
        /// </summary>
        private void processIndex(int index, String childID)
        {
            AmpCategory category = AmpCategory.classic;

            // This compares against the knob controller's own childID, which this class never
            // assigns.
            if (childID == knobController.childID)
            {
                if (modernAssetSwitchIndex == switchController.currentPositionIndex)
                {
                    category = AmpCategory.modern;
                }
                else if (boutiqueAssetSwitchIndex == switchController.currentPositionIndex)
                {
                    category = AmpCategory.boutique;
                }
                processPositionIndicatorButtonsWithIndex(index, category);
            }
            else if (childID == "theSwitch")
            {
                // For a switch move, the category comes from the new switch index rather than from
                // switchController.currentPositionIndex.
                if (modernAssetSwitchIndex == index)
                {
                    category = AmpCategory.modern;
                }
                else if (boutiqueAssetSwitchIndex == index)
                {
                    category = AmpCategory.boutique;
                }
                processCategorySwitchWithIndex(index);
                // The knob step is unchanged, so the same LED is relit in the new category's
                // colour.
                processPositionIndicatorButtonsWithIndex(knobController.currentPositionIndex, category);
            }
            else if (childID == "knobPositionIndicatorButton")
            {
                if (modernAssetSwitchIndex == switchController.currentPositionIndex)
                {
                    category = AmpCategory.modern;
                }
                else if (boutiqueAssetSwitchIndex == switchController.currentPositionIndex)
                {
                    category = AmpCategory.boutique;
                }
                processPositionIndicatorButtonsWithIndex(index, category);
                // Keeps the knob in step with the clicked indicator so that calcCurrentAsset reads
                // the same index afterwards.
                knobController?.setStepIndex(index);
            }
            else if (childID == "switchIndicatorButton")
            {
                if (modernAssetSwitchIndex == index)
                {
                    category = AmpCategory.modern;
                }
                else if (boutiqueAssetSwitchIndex == index)
                {
                    category = AmpCategory.boutique;
                }
                processCategorySwitchWithIndex(index);
                // Moves the switch before the LED refresh, so switch, label and LED all show the
                // clicked category.
                switchController?.setSwitchIndex(index);
                processPositionIndicatorButtonsWithIndex(knobController.currentPositionIndex, category);
            }
        }

        // MARK: IndexInterface Methods

        public int getCurrentIndex(String childID)
        {
            return currentIndex;
        }

        /// <summary>
        /// The edit state is held underUIControl while the value is sent, so any setParamValue echo
        /// of the asset parameter during sendValuesToEngine returns successIgnored. The order
        /// matters: calcCurrentAsset needs the knob or switch already moved by processIndex.
        /// </summary>
        public void indexChanged(int index, String childID)
        {
            setEditState(ParamValueEditState.underUIControl);
            processIndex(index, childID);
            calcCurrentAsset();
            sendValuesToEngine();
            setEditState(ParamValueEditState.underEngineControl);
        }

        /// <summary>
        /// Refuses a second capture while the UI already has control. Otherwise it takes control,
        /// so engine updates are ignored until releaseCapture.
        /// </summary>
        public bool requestCapture(String childID)
        {
            if (paramValueEditState == ParamValueEditState.underUIControl)
            {
                return false;
            }

            setEditState(ParamValueEditState.underUIControl);
            return true;
        }

        /// <summary>
        /// Sends the last asset computed by calcCurrentAsset, then hands control back to the
        /// engine.
        /// </summary>
        public void releaseCapture()
        {
            sendValuesToEngine();
            setEditState(ParamValueEditState.underEngineControl);
        }

        /// <summary>
        /// Reads the asset parameter on the calling thread. The UI change is queued with
        /// BeginInvoke so it runs on the application dispatcher, whichever thread delivered the
        /// update.
        /// </summary>
        public void updateValuesFromEngine()
        {
            string theAsset = ParamValueServer.Instance.getStringParamValue(paramDefs[ampAssetParamIndex].groupID, paramDefs[ampAssetParamIndex].paramID);
            Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                configureUIForAssetIdentifier(theAsset);
            }));

        }

        /// <summary>
        /// Nothing to do after registration; the UI is filled in when the engine reports a preset
        /// change, a device connection or an asset value.
        /// </summary>
        public void processPostRegistration()
        {

        }

        /// <summary>
        /// Writes currentAsset to the amp asset parameter, the second entry of paramDefs.
        /// </summary>
        public void sendValuesToEngine()
        {
            ParamValueServer.Instance.setStringParamValue(paramDefs[ampAssetParamIndex].groupID, paramDefs[ampAssetParamIndex].paramID, currentAsset);
        }

        /// <summary>
        /// The single place that changes the gate checked by setParamValue and requestCapture.
        /// </summary>
        public void setEditState(ParamValueEditState editState)
        { 
            paramValueEditState = editState;
        }

        /// <summary>
        /// While the UI has control, every incoming value is answered with successIgnored. Preset
        /// changes and device connection re-read the asset from the server. A direct asset change
        /// uses the passed value. Unmatched parameters still return success.
        /// </summary>
        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {

            if (paramValueEditState == ParamValueEditState.underUIControl)
            {
                return EngineInterfaceError.successIgnored;
            }

            else if (groupID == paramDefs[presetDidChangeParamIndex].groupID && paramID == paramDefs[presetDidChangeParamIndex].paramID)
            {
                updateValuesFromEngine();
            }
            else if (groupID == paramDefs[engineInterfaceConnectedToDeviceParamIndex].groupID && paramID == paramDefs[engineInterfaceConnectedToDeviceParamIndex].paramID)
            {
                updateValuesFromEngine();
            }
            else if (groupID == paramDefs[ampAssetParamIndex].groupID && paramID == paramDefs[ampAssetParamIndex].paramID)
            {
                // The value is applied on the dispatcher, so configureUIForAssetIdentifier touches
                // the controls on the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() => {
                    configureUIForAssetIdentifier(value.ToString());
                }));
            }

            return EngineInterfaceError.success;
        }

        /// <summary>
        /// Returns null for every parameter; the asset value reaches the engine only through
        /// sendValuesToEngine.
        /// </summary>
        public object getParamValue(string groupID, string paramID)
        {
            return null;
        }

        /// <summary>
        /// Returns the list instance itself, in the order the index fields depend on.
        /// </summary>
        public List<(string groupID, string paramID)> getParamDefs()
        {
            return paramDefs;
        }

        /// <summary>
        /// Fixed for the life of the control, since the GUID is created once when the field is
        /// initialised.
        /// </summary>
        public string getUniqueIdentifier()
        {
            return guid;
        }
    }
}
