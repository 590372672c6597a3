/*
 * Shared types for slot-based layouts whose children are identified by slot ID and by string
 * property dictionaries. The enums cover arrangement, drag direction, selection and edit states.
 * The interfaces cover position management, reordering, mouse-down processing, parent resizing and
 * individual slots. Reorder callbacks receive data from before and after the move as pairs of slot
 * and property dictionary, together with the selection indices from before the reorder and a
 * SlotEditState.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace MainApplication.WindowsCommon.SAMUICommon
{
    /// <summary>
    /// Several enums here end in valueCount. Because members count up from zero, its value equals
    /// the number of real members before it, which is 2 here.
    /// </summary>
    public enum AutoMutatingManagementType
    {
        autoMutatingHorizontal,
        autoMutatingVertical,
        valueCount
    }

    public enum AutoPositionSiblingType
    {
        duringDrag,  // positions machine body as drag is occurring
        duringDragDropBeforeOrAfter,
        onDragEnd,  // positions machine body AFTER the drag is complete and just before machine is dropped
        onDragEndDropBeforeOrAfter,
        valueCount
    }

    /// <summary>
    /// clearImmediately is fixed at 0, so a default value of this enum is clearImmediately.
    /// </summary>
    public enum ClearEditSelectionAction
    {
        clearImmediately = 0,
        clearOnMouseUpIfPositionUnchanged,
        none
    }

    public enum ConnectorLineType
    {
        connectThroughCenter,
        connectThroughTopOrLeft,
        connectThroughBottomOrRight,
        none
    }

    public enum DragDirectionX
    {
        left,
        right,
        none
    }

    public enum DragDirectionY
    {
        up,
        down,
        none
    }

    public enum EditModeTimerAction
    {
        startTimer,
        bypassTimer,
        none
    }

    /// <summary>
    /// The four outcomes of startEditingForChildWithPropertyDict: select only, edit only, both, or
    /// neither.
    /// </summary>
    public enum EditStartRequestResult
    {
        selectGranted,
        editStartGranted,
        selectAndEditStartGranted,
        editAndSelectDenied
    }

    public enum GridAutoSlotGapSizingType
    {
        minimumGaps,
        evenSlotDistribution,
        valueCount
    }

    public enum GridPositionManagementType
    {
        gridVerticalScroll,
        gridHorizontalScroll,
        valueCount
    }

    /// <summary>
    /// Builds selection data from a child's current state, a timestamp and the number of
    /// edit-selected items, and switches whether the active state is allowed.
    /// </summary>
    public interface MouseDownProcessorInterface
    {
        SelectionData getSelectionDataForItemWithSelectionState(SelectionState selectionState, DateTime lastTimeStamp, int editSelectionCount);
        void allowActiveItemState(bool allow);
    }

    public enum OneDimensionalPositionManagementType
    {
        horizontal,
        vertical,
        valueCount
    }

    public interface PositionManagementInterface
    {
        EditStartRequestResult startEditingForChildWithPropertyDict(Dictionary<string, string> propertyDict, int slotID);
        void endEditingOnChildWithSlotID(int slotID);
        void childWithSlotIDMoved(int slotID, System.Windows.Point distanceDragged, DragDirectionX dragDirectionX, DragDirectionY dragDirectionY);
        void bringChildToFrontWithSlotID(int slotID);
        /// <summary>
        /// The flags choose whether to extend a range from an existing selection, whether to pass
        /// the selection on, and whether to raise a configuration-change notice.
        /// </summary>
        void setChildSelectionState(SelectionState selectionState, int slotID, bool createSelectionRange, bool transmitSelection, bool notifyOfConfigurationChange);
        int getEditSelectionCount();
        void clearEditSelections();
        /// <summary>
        /// Remove, minimize and maximize each return a bool for whether the slot was acted on.
        /// </summary>
        bool removeChildWithSlotID(int slotID);
        bool minimizeChildWithSlotID(int slotID);
        bool maximizeChildWithSlotID(int slotID);
        void moveSlotToAlternateLocationWithStartingSlotID(int slotID, bool isUserTriggered);
        bool scrollsHorizontally();
    }

    public interface ReorderManagementInterface
    {
        /// <summary>
        /// Returns one bool per drop location, giving its view state for the child described by the
        /// dictionary.
        /// </summary>
        List<bool> dropLocationViewStatesForPropertySet(Dictionary<string, string> propertyDict, int symbolicIndex);
        SAMDropLocationGrid dropLocationViewForSlotNumber(int slotID, bool isHorizontalLayout);

        bool positionCanBeEditedForChildWithPropertyDict(Dictionary<string, string> propertyDict, int slotID);
        bool canSelectChildWithPropertyDict(Dictionary<string, string> propertyDict, int slotID);
        /// <summary>
        /// Reports that a single child moved from sourceSlot to targetSlot, with the selection
        /// indices from before the reorder and whether the edit is still in process.
        /// </summary>
        void childWithPropertyDict(Dictionary<string, string> propertyDict, int sourceSlot, int targetSlot, int preReorderActiveSelectionIndex, int preReorderEditSelectionIndex, SlotEditState editState);
        /// <summary>
        /// Both lists pair slot IDs with property dictionaries, describing the same group before
        /// and after compacting.
        /// </summary>
        void childSelectionGroupCompacted(List<(int, Dictionary<string, string>)> precompactedChildGroupData, List<(int, Dictionary<string, string>)> postCompactedChildGroupData);
        void childSelectionGroupMoved(List<(int, Dictionary<string, string>)> childGroupStartingData, List<(int, Dictionary<string, string>)> childGroupEndingData, int preReorderActiveSelectionIndex, SlotEditState editState);
        
        bool dropLocationsDefineDragBoundariesForChildWithPropertyDict(Dictionary<string, string> propertyDict);
        int alternateIndexForChildWithPropertyDict(Dictionary<string, string> propertyDict);
    }

    /// <summary>
    /// The reply pairs a success level with a double, so partialSuccess can come with the size
    /// actually reached.
    /// </summary>
    public interface ResizeParentRequestInterface
    {
        (ResizeRequestSuccess, double) resizeViewIfPossible(double newSize, Dimension dimension);
    }

    public enum ResizeRequestSuccess
    {
        success,
        failure,
        partialSuccess,
        valueCount,
    }

    /// <summary>
    /// activeEditSelected combines the edit and active states, while none lies outside all four.
    /// </summary>
    public enum SelectionState
    {
        unSelected,
        editSelected,
        activeSelected,
        activeEditSelected,
        none,
    }

    /// <summary>
    /// Its member names repeat those of OneDimensionalPositionManagementType and
    /// GridPositionManagementType, but the numbers differ, so the enums cannot be cast into one
    /// another by value.
    /// </summary>
    public enum SlotArrangementType
    {
        horizontal,
        vertical,
        gridVerticalScroll,
        gridHorizontalScroll,
        valueCount
    }

    /// <summary>
    /// Passed with reorder callbacks to mark whether the move is still under way or finished.
    /// </summary>
    public enum SlotEditState
    {
        inProcess,
        completed
    }

    /// <summary>
    /// Lets a slot show a given selection state and switch into edit mode.
    /// </summary>
    public interface SlotInterface
    {
        void configureForSlotSelectionState(SelectionState selectionState);
        void enterSlotEditMode();
    }
}
