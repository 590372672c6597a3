/*
 * Shows the assets of one category as a vertical column of selectable tiles and links picks to the
 * engine. setAssets rebuilds all tiles from a new list and keeps that list and groupID; the code
 * treats a tile's slot ID and the asset's index in the list as the same number.
 * updateAssetSelection only marks a tile, while the setSelectionState override also writes the
 * picked asset's engineID to ParamValueServer.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MainApplication.AppSpecific;
using MainApplication.WindowsCommon.SAMUICommon;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.DataModel;

namespace MainApplication.WindowsCommon.GraphEditor.AssetCatalog
{
    /// <summary>
    /// lists the assets of one category as a vertical column of AssetCatalogItems; picking one sets it on the engine
    /// </summary>
    public class AssetCatalogController : SAMPositionManager
    {
        // the param a pick sets in groupID; graphSlot_AssetEngineID when null
        public string customParamID;

        private const double itemWidth = 160;
        private const double itemHeight = 60;

        private List<Asset> assets = new List<Asset>();
        private string groupID = "";

        public AssetCatalogController(ScrollViewer scrollView, Canvas contentCanvas)
        {
            configureForOneDimensionalManagement(OneDimensionalPositionManagementType.vertical, AutoPositionSiblingType.onDragEnd,
                scrollView, contentCanvas, new Point(4, 4), 2, itemWidth, itemWidth, itemHeight, itemHeight,
                false, false, false, -1, -1, null, -1, ConnectorLineType.none, null, null, null);
        }

        public void setAssets(List<Asset> assets, string selectedAssetEngineID, string groupID)
        {
            // The caller's list is kept, not copied, and it is the list that slot IDs index into.
            this.assets = assets;
            this.groupID = groupID;

            // Old tiles are removed first, so only the new list's tiles remain.
            removeAllChildren();
            foreach (Asset asset in assets)
            {
                AssetCatalogItem item = new AssetCatalogItem();
                item.ItemImage.Source = new BitmapImage(new Uri(AppSpecificUtils.uRIStringForAssetResourceName(asset.iconName)));
                item.ItemImage.Height = 32;
                item.ItemLabel.Text = asset.friendlyNameLong;
                item.ItemLabel.HorizontalAlignment = HorizontalAlignment.Center;
                // Alpha 64 of 255 gives the selected background about a quarter opacity.
                item.ItemSelectedBackground.Background = new SolidColorBrush(Color.FromArgb(64, 155, 113, 72));

                SAMDraggableGrid slotView = new SAMDraggableGrid();
                slotView.Background = Brushes.Transparent;
                slotView.propertyDict = new Dictionary<string, string> { { "engineID", asset.engineID } };
                slotView.slotInterface = item;
                slotView.Children.Add(item);
                slotView.selectionState = SelectionState.unSelected;

                manageChild(slotView, false, SAMPositionManager.newSlotIndexIdentifier, false);
            }

            // Runs after every tile exists; an ID that matches no asset clears the selection if
            // childSlotIDIsValid rejects -1.
            updateAssetSelection(selectedAssetEngineID);
        }

        // shows the asset as selected without sending it to the engine
        public void updateAssetSelection(string assetEngineID)
        {
            int slotID = assets.FindIndex(asset => asset.engineID == assetEngineID);
            if (childSlotIDIsValid(slotID))
            {
                // The base call skips this class's override, so restoring a selection that the
                // engine reported does not write it back.
                base.setSelectionState(SelectionState.activeSelected, slotID);
            }
            else
            {
                unselectAll();
            }
        }

        // a click on an item arrives here (SAMDraggableGrid -> setChildSelectionState with transmitSelection)
        public override void setSelectionState(SelectionState selectionState, int slotID, bool forceSelection = false)
        {
            // The base call marks the tile first; the engine hears only of an activeSelected state
            // on a valid slot.
            base.setSelectionState(selectionState, slotID, forceSelection);

            if (selectionState == SelectionState.activeSelected && childSlotIDIsValid(slotID))
            {
                // For example, with customParamID null and groupID "g", the pair ("g",
                // "graphSlot_AssetEngineID") gets the asset's engineID, and ParamValueServer
                // passes it on to that pair's observers.
                ParamValueServer.Instance.setStringParamValue(groupID, customParamID ?? "graphSlot_AssetEngineID", assets[slotID].engineID);
            }
        }
    }
}
