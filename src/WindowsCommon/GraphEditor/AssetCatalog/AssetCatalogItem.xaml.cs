/*
 * A user control for one asset catalog entry that acts as a selectable slot, turning a highlight
 * background on or off to match the selection state it is given; entering edit mode changes
 * nothing.
 */
using System.Windows;
using System.Windows.Controls;
using MainApplication.WindowsCommon.SAMUICommon;

namespace MainApplication.WindowsCommon.GraphEditor.AssetCatalog
{
    /// <summary>
    /// Interaction logic for AssetCatalogItem.xaml
    /// </summary>
    public partial class AssetCatalogItem : UserControl, SlotInterface
    {
        public AssetCatalogItem()
        {
            InitializeComponent();
        }

        public void configureForSlotSelectionState(SelectionState selectionState)
        {
            // Every state other than unSelected counts as selected, so each of them shows the
            // highlight.
            if (selectionState != SelectionState.unSelected)
            {
                ItemSelectedBackground.Visibility = Visibility.Visible;
            }
            else
            {
                // Hidden rather than Collapsed keeps the background's layout space, so the item's
                // size does not change when selection toggles.
                ItemSelectedBackground.Visibility = Visibility.Hidden;
            }
        }

        public void enterSlotEditMode()
        {

        }
    }
}
