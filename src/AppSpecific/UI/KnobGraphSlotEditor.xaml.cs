/*
 * User control for one effect slot whose behaviour lives in a KnobGraphSlotEditorController built
 * over the named elements. configure rebuilds the asset catalog popup and creates a new switch
 * view, then hands both to the controller. Subclasses change the switch style through
 * createSwitchView and the label colour through setColors.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MainApplication.WindowsCommon.GraphEditor.AssetCatalog;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot;
using WindowsCommon.EngineInterface.DataModel;

namespace MainApplication.AppSpecific.UI
{
    /// <summary>
    /// Interaction logic for KnobGraphSlotEditor.xaml: one effect slot (on/off switch, asset picker, knobs) run by a KnobGraphSlotEditorController
    /// </summary>
    public partial class KnobGraphSlotEditor : UserControl
    {
        private KnobGraphSlotEditorController knobGraphSlotEditorController;

        // MARK: Construction/Destruction

        public KnobGraphSlotEditor()
        {
            InitializeComponent();

            knobGraphSlotEditorController = new KnobGraphSlotEditorController(knobContainer, switchContainer, slotLabel, friendlyNameLabel,
                assetButton, assetCatalogHelperButton, assetCatalogPopup, assetImage, tapTempoButton, opacityRectangle);
        }

        /// <summary>
        /// Forwards teardown to the controller; call it before discarding the control.
        /// </summary>
        public void prepareForDestruction()
        {
            knobGraphSlotEditorController.prepareForDestruction();
        }

        // MARK: Configuration

        // a slot without an asset category has no asset catalog
        public void configure(string slotTitle, string groupID, AssetCategory? assetCategory, float uiConfigurationDataWidth, float uiConfigurationDataHeight)
        {
            AssetCatalogView assetCatalogView = null;
            AssetCatalogController assetCatalogController = null;
            // Clearing first means repeated configure calls leave at most one catalog view in the
            // popup.
            popupGrid.Children.Clear();
            if (assetCategory != null)
            {
                assetCatalogView = new AssetCatalogView();
                assetCatalogController = assetCatalogView.assetCatalogController;
                popupGrid.Children.Add(assetCatalogView);
            }
            // The helper button shows only when there is a catalog to open.
            assetCatalogHelperButton.Visibility = assetCategory != null ? Visibility.Visible : Visibility.Collapsed;

            // A new switch is created on every configure call and is not added to any panel here;
            // the controller receives it together with its SwitchController.
            HorizontalSwitch switchView = createSwitchView();

            knobGraphSlotEditorController.configure(slotTitle, groupID, assetCategory, assetCatalogController, assetCatalogView,
                switchView.switchControlManager, switchView, uiConfigurationDataWidth, uiConfigurationDataHeight);
        }

        // MARK: Model Look

        protected virtual HorizontalSwitch createSwitchView()
        {
            // Returns the default-coloured switch; KnobGraphSlotEditorAcoustic overrides this to
            // return a HorizontalSwitchAcoustic.
            return new HorizontalSwitch();
        }

        protected void setColors(string labelColor)
        {
            // The one brush is shared by the slot label, the friendly-name label and the helper
            // button.
            slotLabel.Foreground = (Brush)new BrushConverter().ConvertFrom(labelColor);
            friendlyNameLabel.Foreground = slotLabel.Foreground;
            assetCatalogHelperButton.Foreground = slotLabel.Foreground;
        }
    }
}
