/*
 * Keeps a three-position category switch, an eight-step knob and their indicator buttons in step
 * with one engine string parameter that names the current amp asset. Each asset identifier sits in
 * one of three eight-entry lists: the switch position picks the list and the knob step picks the
 * entry. User input arrives through indexChanged, which updates the indicators, works out
 * currentAsset from the switch and knob positions and writes it to the engine. Engine changes
 * arrive through setParamValue, which looks the identifier up and moves the switch, knob, labels
 * and LEDs to match on the UI dispatcher. paramValueEditState is the shared flag that keeps the
 * two directions from feeding back into each other.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using WindowsCommon;
using WindowsCommon.EngineInterface.Interfaces;
using WindowsCommon.EngineInterface;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.App.Interfaces;
using System.Windows.Media;
using System.Runtime.CompilerServices;

namespace MainApplication.AppSpecific.UI
{
    public partial class AmpAssetSelectorTM : UserControl, IndexInterface, ParamValueContainerInterface
    {
        /// <summary>
        /// Returned by getCurrentIndex for every child ID; nothing in this class assigns it after
        /// initialisation.
        /// </summary>
        int currentIndex = 0;
        Brush offTextColor;
        Brush onTextColor;
        Brush knobPositionTextColor;
        /// <summary>
        /// Switch positions for the three categories. The switch indicator buttons use the same
        /// indexes 0, 1 and 2, and processCategorySwitchWithIndex assumes this order when it
        /// colours the labels.
        /// </summary>
        int modernAssetSwitchIndex = 0;
        int boutiqueAssetSwitchIndex = 1;
        int classicAssetSwitchIndex = 2;
        /// <summary>
        /// Each category list must keep exactly eight entries, one per knob step and per knob
        /// indicator button. The entry position is the knob step index, so calcCurrentAsset reads
        /// list[knobPosition] and configureUIForAssetIdentifier turns IndexOf back into a knob
        /// step. For example, the boutique switch position with knob step 3 selects
        /// boutiqueAssets[3].
        /// </summary>
        List<string> modernAssets = new List<string> { "THR10C_Deluxe", "THR10_Lead", "THR10_Brit",
            "THR10_Modern", "THR10X_Brown2", "THR30_JKBass2", "THR10_Aco_Dynamic1", "THR10_Flat_V" };
        List<string> boutiqueAssets = new List<string> { "THRTM_AmpRock2150CLN2", "THRTM_AmpXTCM_BlueB", "THRTM_AmpXTCM_RedB",
            "THRTM_Amp5152", "THRTM_AmpRock2150DIST", "THR10_Bass_Mesa", "THR10_Aco_Tube1", "THR10_Flat_B" };
        List<string> classicAssets = new List<string> { "THRTM_AmpREI7075K", "THRTM_AmpREI7075KB", "THRTM_AmpTwoStoneSSSD",
            "THRTM_AmpREI8084", "THRTM_AmpREI8084B", "THR10_Bass_Eden_Marcus", "THR10_Aco_Condenser1", "THR10_Flat" };
        /// <summary>
        /// Both controllers are taken from the child views built in the constructor and are read by
        /// almost every method, so they must be assigned before any engine callback runs.
        /// </summary>
        KnobController knobController = null;
        SwitchController switchController = null;

        AmpAssetSelectorSwitchTM switchView = null;

        /// <summary>
        /// Knob indicator LEDs show the off image when inactive. When active they show a colour
        /// chosen by category: green for modern, blue for boutique and red for classic.
        /// </summary>
        BitmapImage currentTypeLEDOffImage = new BitmapImage(new Uri("pack://application:,,,/Graphics/Editor/LEDAmpOff@2x.png"));
        BitmapImage currentTypeLEDOnImageBlue = new BitmapImage(new Uri("pack://application:,,,/Graphics/Editor/LEDAmpBlue@2x.png"));
        BitmapImage currentTypeLEDOnImageRed = new BitmapImage(new Uri("pack://application:,,,/Graphics/Editor/LEDAmpRed@2x.png"));
        BitmapImage currentTypeLEDOnImageGreen = new BitmapImage(new Uri("pack://application:,,,/Graphics/Editor/LEDAmpGreen@2x.png"));

        BitmapImage ampAssetSelectorSwitchThumb = new BitmapImage(new Uri("pack://application:,,,/Graphics/Switch/SwitchThumbAmpAssetSelectorTM.png"));

        /// <summary>
        /// Kept in index order so that list position i matches the button whose index field is i;
        /// processPositionIndicatorButtonsWithIndex relies on this when it lights exactly one of
        /// them.
        /// </summary>
        List<PositionIndicatorButton> knobPositionIndicatorButtons = new List<PositionIndicatorButton>();
        List<PositionIndicatorButton> switchPositionIndicatorButtons = new List<PositionIndicatorButton>();
        enum AmpCategory
        {
            modern,
            boutique,
            classic
        };

        string currentAsset = "";
        /// <summary>
        /// Generated once per instance and returned by getUniqueIdentifier, so every selector
        /// registers under its own ID.
        /// </summary>
        string guid = Guid.NewGuid().ToString();
        /// <summary>
        /// Starts under engine control so that engine updates are applied until the user begins an
        /// edit.
        /// </summary>
        ParamValueEditState paramValueEditState = ParamValueEditState.underEngineControl;

        /// <summary>
        /// Positions in paramDefs. If the list order changes, these three indexes must change with
        /// it, or setParamValue and sendValuesToEngine will match or write the wrong parameter.
        /// </summary>
        int presetDidChangeParamIndex = 0;
        int ampAssetParamIndex = 1;
        int engineInterfaceConnectedToDeviceParamIndex = 2;
        /// <summary>
        /// Each entry is a (group ID, param ID) pair returned by getParamDefs. Only the amp asset
        /// entry is ever written; the other two only cause a re-read of the asset.
        /// </summary>
        List<(string, string)> paramDefs = new List<(string, string)>
        {
            ("systemState", "presetDidChange"),
            ("THRGroupAmp", "graphSlot_AssetEngineID"),
            ("systemState", "engineInterfaceConnectedToDevice"),
        };

        /// <summary>
        /// Builds the eight knob indicator buttons, the knob, the three switch indicator buttons
        /// and the switch. Each button receives its index, a shared childID and this control as its
        /// indexInterface, so clicks come back through indexChanged.
        /// </summary>
        public AmpAssetSelectorTM()
        {
            InitializeComponent();

            BrushConverter brushConverter = new BrushConverter();
            onTextColor = (Brush)brushConverter.ConvertFrom("#E6E6E6");
            offTextColor = (Brush)brushConverter.ConvertFrom("#E6E6E6");
            knobPositionTextColor = (Brush)brushConverter.ConvertFrom("#E6E6E6");

            // Knob Controller & Indicator Buttons
            PositionIndicatorButton cleanIndicatorButton =
                new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            // The titles follow the index order 0 to 7 (CLEAN 1, CLEAN 2, CRUNCH, LEAD 1, LEAD 2,
            // BASS, ACOUSTIC, FLAT) rather than the variable names, and that index order is what
            // matches the asset lists.
            knobPositionIndicatorButtons.Add(cleanIndicatorButton);
            cleanButtonContainer.Children.Add(cleanIndicatorButton);
            cleanIndicatorButton.setTitle("CLEAN 1", 10);
            cleanIndicatorButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            cleanIndicatorButton.index = 0;
            cleanIndicatorButton.childID = "knobPositionIndicatorButton";
            cleanIndicatorButton.indexInterface = this;

            PositionIndicatorButton crunchIndicatorButton =
                new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(crunchIndicatorButton);
            crunchButtonContainer.Children.Add(crunchIndicatorButton);
            crunchIndicatorButton.setTitle("CLEAN 2", 10);
            crunchIndicatorButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            crunchIndicatorButton.index = 1;
            crunchIndicatorButton.childID = "knobPositionIndicatorButton";
            crunchIndicatorButton.indexInterface = this;

            PositionIndicatorButton leadIndicatorButton =
                new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(leadIndicatorButton);
            leadButtonContainer.Children.Add(leadIndicatorButton);
            leadIndicatorButton.setTitle("CRUNCH", 10);
            leadIndicatorButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            leadIndicatorButton.index = 2;
            leadIndicatorButton.childID = "knobPositionIndicatorButton";
            leadIndicatorButton.indexInterface = this;

            PositionIndicatorButton highGainIndicatorButton =
                new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(highGainIndicatorButton);
            highGainButtonContainer.Children.Add(highGainIndicatorButton);
            highGainIndicatorButton.setTitle("LEAD 1", 10);
            highGainIndicatorButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            highGainIndicatorButton.index = 3;
            highGainIndicatorButton.childID = "knobPositionIndicatorButton";
            highGainIndicatorButton.indexInterface = this;

            PositionIndicatorButton specialIndicatorButton =
                new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.leftText);
            knobPositionIndicatorButtons.Add(specialIndicatorButton);
            specialButtonContainer.Children.Add(specialIndicatorButton);
            specialIndicatorButton.setTitle("LEAD 2", 10);
            specialIndicatorButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            specialIndicatorButton.index = 4;
            specialIndicatorButton.childID = "knobPositionIndicatorButton";
            specialIndicatorButton.indexInterface = this;

            PositionIndicatorButton bassIndicatorButton =
                new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.rightText);
            knobPositionIndicatorButtons.Add(bassIndicatorButton);
            bassButtonContainer.Children.Add(bassIndicatorButton);
            bassIndicatorButton.setTitle("BASS", 10);
            bassIndicatorButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            bassIndicatorButton.index = 5;
            bassIndicatorButton.childID = "knobPositionIndicatorButton";
            bassIndicatorButton.indexInterface = this;

            PositionIndicatorButton acousticIndicatorButton =
                new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.rightText);
            knobPositionIndicatorButtons.Add(acousticIndicatorButton);
            acousticButtonContainer.Children.Add(acousticIndicatorButton);
            acousticIndicatorButton.setTitle("ACOUSTIC", 10);
            acousticIndicatorButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            acousticIndicatorButton.index = 6;
            acousticIndicatorButton.childID = "knobPositionIndicatorButton";
            acousticIndicatorButton.indexInterface = this;

            PositionIndicatorButton flatIndicatorButton =
                new PositionIndicatorButton(28, 28, 2, PositionIndicatorButton.PositionIndicatorLayoutType.rightText);
            knobPositionIndicatorButtons.Add(flatIndicatorButton);
            flatButtonContainer.Children.Add(flatIndicatorButton);
            flatIndicatorButton.setTitle("FLAT", 10);
            flatIndicatorButton.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
            flatIndicatorButton.index = 7;
            flatIndicatorButton.childID = "knobPositionIndicatorButton";
            flatIndicatorButton.indexInterface = this;

            KnobViewAmpAssetSelector knobView = new KnobViewAmpAssetSelector();
            knobContainer.Children.Add(knobView);
            knobController = knobView.knobControlManager;

            // Holds eight values within the configured 0–270 range, one per knob step. The step
            // count must stay equal to the length of the asset lists, or calcCurrentAsset will
            // read past their end.
            List<float> subRangesSteps = new List<float>(new float[] { 0.0f, 24.0f, 50.0f, 75.0f, 102.0f,
                 198.0f, 225.0f, 249.0f });
            knobController.configure(0, 270, subRangesSteps, null, null);
            knobController.indexInterface = this;

            // Switch & Indicator Buttons
            PositionIndicatorButton modernSwitchIndicatorButton = new PositionIndicatorButton(0, 0, 0, PositionIndicatorButton.PositionIndicatorLayoutType.noImage);
            switchPositionIndicatorButtons.Add(modernSwitchIndicatorButton);
            modernButtonContainer.Children.Add(modernSwitchIndicatorButton);
            modernSwitchIndicatorButton.setTitle("", 10);
            modernSwitchIndicatorButton.setActiveState(false, currentTypeLEDOffImage, offTextColor);
            modernSwitchIndicatorButton.index = 0;
            modernSwitchIndicatorButton.childID = "switchIndicatorButton";
            modernSwitchIndicatorButton.indexInterface = this;

            PositionIndicatorButton boutiqueSwitchIndicatorButton = new PositionIndicatorButton(0, 0, 0, PositionIndicatorButton.PositionIndicatorLayoutType.noImage);
            switchPositionIndicatorButtons.Add(boutiqueSwitchIndicatorButton);
            boutiqueButtonContainer.Children.Add(boutiqueSwitchIndicatorButton);
            boutiqueSwitchIndicatorButton.setTitle("", 10);
            boutiqueSwitchIndicatorButton.setActiveState(false, currentTypeLEDOffImage, offTextColor);
            boutiqueSwitchIndicatorButton.index = 1;
            boutiqueSwitchIndicatorButton.childID = "switchIndicatorButton";
            boutiqueSwitchIndicatorButton.indexInterface = this;

            PositionIndicatorButton classicSwitchIndicatorButton = new PositionIndicatorButton(0, 0, 0, PositionIndicatorButton.PositionIndicatorLayoutType.noImage);
            switchPositionIndicatorButtons.Add(classicSwitchIndicatorButton);
            classicButtonContainer.Children.Add(classicSwitchIndicatorButton);
            classicSwitchIndicatorButton.setTitle("", 10);
            classicSwitchIndicatorButton.setActiveState(false, currentTypeLEDOffImage, offTextColor);
            classicSwitchIndicatorButton.index = 2;
            classicSwitchIndicatorButton.childID = "switchIndicatorButton";
            classicSwitchIndicatorButton.indexInterface = this;

            // This local shadows the switchView field; the field is assigned from it at the end of
            // this block.
            AmpAssetSelectorSwitchTM switchView = new AmpAssetSelectorSwitchTM();
            switchContainer.Children.Add(switchView);
            switchController = switchView.switchControlManager;
            // Sets the switch to horizontal with no on/off labels and gives it this selector's
            // thumb image. childID "theSwitch" is the string that processIndex matches to route
            // switch moves.
            switchController.usesOnOffLabel = false;
            switchController.isHorizontal = true;
            switchView.switchThumb.Source = ampAssetSelectorSwitchThumb;
            switchController.childID = "theSwitch";
            switchController.indexInterface = this;
            this.switchView = switchView;

            // Registration is the last step, so every controller and button that the engine
            // callbacks touch already exists when registration happens.
            ParamValueServer.Instance.register(this);
        }

        /// <summary>
        /// Searches the modern, boutique and classic lists in that order, and the first list that
        /// contains the identifier wins. It then sets the switch, the knob step, the label colours
        /// and the LEDs from the position found. An identifier found in no list, including an empty
        /// string, returns without changing anything.
        /// </summary>
        private void configureUIForAssetIdentifier(string assetIdentifier)
        {
            int modernIndex = modernAssets.IndexOf(assetIdentifier);
            if (modernIndex >= 0)
            {
                switchController.setSwitchIndex(modernAssetSwitchIndex);
                knobController.setStepIndex(modernIndex);
                processCategorySwitchWithIndex(modernAssetSwitchIndex);
                processPositionIndicatorButtonsWithIndex(modernIndex, AmpCategory.modern);
                return;
            }

            int boutiqueIndex = boutiqueAssets.IndexOf(assetIdentifier);
            if (boutiqueIndex >= 0)
            {
                switchController.setSwitchIndex(boutiqueAssetSwitchIndex);
                knobController.setStepIndex(boutiqueIndex);
                processCategorySwitchWithIndex(boutiqueAssetSwitchIndex);
                processPositionIndicatorButtonsWithIndex(boutiqueIndex, AmpCategory.boutique);
                return;
            }

            int classicIndex = classicAssets.IndexOf(assetIdentifier);
            if (classicIndex >= 0)
            {
                switchController.setSwitchIndex(classicAssetSwitchIndex);
                knobController.setStepIndex(classicIndex);
                processCategorySwitchWithIndex(classicAssetSwitchIndex);
                processPositionIndicatorButtonsWithIndex(classicIndex, AmpCategory.classic);
                return;
            }
        }

        /// <summary>
        /// Sets currentAsset from the current switch and knob positions. If the switch position
        /// matches no category, currentAsset keeps its previous value. The knob position must be 0
        /// to 7 to index the lists.
        /// </summary>
        private void calcCurrentAsset()
        {
            if (classicAssetSwitchIndex == switchController.currentPositionIndex)
            {
                currentAsset = classicAssets[knobController.currentPositionIndex];
                return;
            }

            if (modernAssetSwitchIndex == switchController.currentPositionIndex)
            {
                currentAsset = modernAssets[knobController.currentPositionIndex];
                return;
            }

            if (boutiqueAssetSwitchIndex == switchController.currentPositionIndex)
            {
                currentAsset = boutiqueAssets[knobController.currentPositionIndex];
                return;
            }
        }

        /// <summary>
        /// Lights only the button whose list position equals index, using the category's LED
        /// colour, and turns every other button off. An index outside 0 to 7 leaves all eight
        /// buttons off.
        /// </summary>
        private void processPositionIndicatorButtonsWithIndex(int index, AmpCategory category)
        {
            // The off image is only a starting value; every AmpCategory value replaces it below.
            BitmapImage ledImage = currentTypeLEDOffImage;

            if (category == AmpCategory.modern)
            {
                ledImage = currentTypeLEDOnImageGreen;
            }
            else if (category == AmpCategory.boutique)
            {
                ledImage = currentTypeLEDOnImageBlue;
            }
            else if (category == AmpCategory.classic)
            {
                ledImage = currentTypeLEDOnImageRed;
            }

            int i = 0;
            foreach (PositionIndicatorButton button in knobPositionIndicatorButtons)
            {
                if (index == i)
                {
                    button.setActiveState(true, ledImage, knobPositionTextColor);
                }
                else
                {
                    button.setActiveState(false, currentTypeLEDOffImage, knobPositionTextColor);
                }
                i += 1;
            }
        }

        /// <summary>
        /// The label for the selected category gets the #303030 brush and the other two get
        /// #E6E6E6. Any index other than 0 or 1 is treated as classic.
        /// </summary>
        private void processCategorySwitchWithIndex(int index)
        {
            if (index == 0)
            {
                modernLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#303030"));
                boutiqueLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E6E6E6"));
                classicLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E6E6E6"));
            }
            else if (index == 1)
            {
                modernLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E6E6E6"));
                boutiqueLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#303030"));
                classicLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E6E6E6"));
            }
            else
            {
                modernLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E6E6E6"));
                boutiqueLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#E6E6E6"));
                classicLabel.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#303030"));
            }
        }

        /// <summary>
        /// Routes one index change by its source. The knob and knob indicator buttons change the
        /// step within the current switch category. The switch and switch indicator buttons change
        /// the category and redraw the LEDs at the current knob step. Buttons also move their
        /// controller, because a click does not move the knob or switch itself.
        /// </summary>
        private void processIndex(int index, string childID)
        {
            // Classic is the fallback: any switch position that matches neither the modern nor the
            // boutique index gives red LEDs.
            AmpCategory currentCategory = AmpCategory.classic;
            // Compares against the knob controller's own childID rather than a literal string,
            // unlike the other branches.
            if (childID == knobController.childID)
            {
                if (modernAssetSwitchIndex == switchController.currentPositionIndex)
                {
                    currentCategory = AmpCategory.modern;
                }
                else if (boutiqueAssetSwitchIndex == switchController.currentPositionIndex)
                {
                    currentCategory = AmpCategory.boutique;
                }
                processPositionIndicatorButtonsWithIndex(index, currentCategory);
                return;
            }

            if (childID == "theSwitch")
            {
                if (modernAssetSwitchIndex == index)
                {
                    currentCategory = AmpCategory.modern;
                }
                else if (boutiqueAssetSwitchIndex == index)
                {
                    currentCategory = AmpCategory.boutique;
                }
                processCategorySwitchWithIndex(index);
                processPositionIndicatorButtonsWithIndex(knobController.currentPositionIndex, currentCategory);
                return;
            }

            // The LEDs are updated before the knob moves, and setStepIndex changes
            // knobController.currentPositionIndex, which calcCurrentAsset then reads to pick the
            // entry.
            if (childID == "knobPositionIndicatorButton")
            {
                if (modernAssetSwitchIndex == switchController.currentPositionIndex)
                {
                    currentCategory = AmpCategory.modern;
                }
                else if (boutiqueAssetSwitchIndex == switchController.currentPositionIndex)
                {
                    currentCategory = AmpCategory.boutique;
                }
                processPositionIndicatorButtonsWithIndex(index, currentCategory);
                knobController?.setStepIndex(index);
                return;
            }

            // Mirrors the knob indicator branch for the category: it recolours the labels, moves
            // the switch so calcCurrentAsset sees the new category, then redraws the LEDs in that
            // category's colour.
            if (childID == "switchIndicatorButton")
            {
                if (modernAssetSwitchIndex == index)
                {
                    currentCategory = AmpCategory.modern;
                }
                else if (boutiqueAssetSwitchIndex == index)
                {
                    currentCategory = AmpCategory.boutique;
                }
                processCategorySwitchWithIndex(index);
                switchController?.setSwitchIndex(index);
                processPositionIndicatorButtonsWithIndex(knobController.currentPositionIndex, currentCategory);
            }
        }

        /// <summary>
        /// Ignores childID and returns the same field for every caller.
        /// </summary>
        public int getCurrentIndex(string childID)
        {
            return currentIndex;
        }

        /// <summary>
        /// While the UI has control, setParamValue ignores engine callbacks, so writing
        /// currentAsset cannot echo back and move the controls mid-update. processIndex must run
        /// before calcCurrentAsset, because it is what moves the knob or switch when a button was
        /// clicked. Control returns to the engine once the value is sent.
        /// </summary>
        public void indexChanged(int index, string childID)
        {
            setEditState(ParamValueEditState.underUIControl);
            processIndex(index, childID);
            calcCurrentAsset();
            sendValuesToEngine();
            setEditState(ParamValueEditState.underEngineControl);
        }

        /// <summary>
        /// Returns false when the UI already holds control, so a second capture during an active
        /// drag is refused. On success, engine updates are ignored until releaseCapture.
        /// </summary>
        public bool requestCapture(string childID)
        {
            if (paramValueEditState == ParamValueEditState.underUIControl)
            {
                return false;
            }

            setEditState(ParamValueEditState.underUIControl);

            return true;
        }

        /// <summary>
        /// Sends currentAsset as it stands, then hands control back to the engine. The value is the
        /// one last computed by indexChanged.
        /// </summary>
        public void releaseCapture()
        {
            sendValuesToEngine();
            setEditState(ParamValueEditState.underEngineControl);
        }

        /// <summary>
        /// Called after a preset change or a device connection. It reads the asset parameter from
        /// ParamValueServer on the calling thread. BeginInvoke then queues the UI update on the
        /// application dispatcher without waiting, because the controls may only be changed on that
        /// thread.
        /// </summary>
        public void updateValuesFromEngine()
        {
            string theAsset =
                ParamValueServer.Instance.getStringParamValue(
                        paramDefs[ampAssetParamIndex].Item1, paramDefs[ampAssetParamIndex].Item2);

            Application.Current.Dispatcher.BeginInvoke(
            new Action(() =>
            {
                configureUIForAssetIdentifier(theAsset);
            }));
        }

        public void processPostRegistration()
        {
        }

        /// <summary>
        /// Writes only the amp asset parameter. With the initial empty currentAsset, the value sent
        /// is an empty string.
        /// </summary>
        public void sendValuesToEngine()
        {
            ParamValueServer.Instance.setStringParamValue(
                paramDefs[ampAssetParamIndex].Item1, paramDefs[ampAssetParamIndex].Item2, currentAsset);
        }

        /// <summary>
        /// The flag shared by requestCapture, releaseCapture, indexChanged and setParamValue.
        /// </summary>
        public void setEditState(ParamValueEditState editState)
        {
            this.paramValueEditState = editState;
        }

        /// <summary>
        /// Handles engine notifications. The two system-state parameters trigger a fresh read of
        /// the asset, while the asset parameter applies the value it was given directly. Every case
        /// is applied asynchronously on the dispatcher.
        /// </summary>
        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {
            // Ignores every notification while the UI is editing, so values this control is
            // sending, or stale engine values, cannot move the knob or switch under the user.
            if (paramValueEditState == ParamValueEditState.underUIControl)
            {
                return EngineInterfaceError.successIgnored;
            }

            if (groupID == paramDefs[presetDidChangeParamIndex].Item1 && paramID == paramDefs[presetDidChangeParamIndex].Item2)
            {
                updateValuesFromEngine();
            }
            else if (groupID == paramDefs[engineInterfaceConnectedToDeviceParamIndex].Item1
                && paramID == paramDefs[engineInterfaceConnectedToDeviceParamIndex].Item2)
            {
                updateValuesFromEngine();
            }
            else if (groupID == paramDefs[ampAssetParamIndex].Item1 && paramID == paramDefs[ampAssetParamIndex].Item2)
            {
                // The identifier is taken from value.ToString(), so any value whose string form is
                // not in one of the three lists leaves the UI unchanged.
                Application.Current.Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        configureUIForAssetIdentifier(value.ToString());
                    }));
            }

            // Parameters that match none of the three definitions still report success.
            return EngineInterfaceError.success;
        }

        /// <summary>
        /// Returns null for every group and parameter ID; the asset value is read through
        /// ParamValueServer instead.
        /// </summary>
        public object getParamValue(string groupID, string paramID)
        {
            return null;
        }

        /// <summary>
        /// Returns the live list rather than a copy, so any change made by the caller affects the
        /// index lookups here.
        /// </summary>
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
