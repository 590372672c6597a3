/*
 * Turns mouse presses, drags and releases on this grid into selection and move requests to the
 * position-management interface, always identifying itself by slotID. On a press it first asks the
 * optional mouse-down processor for selection data, then asks the position manager whether to
 * select, start an edit, or both. When an edit is granted it captures the mouse, and each later
 * move reports an incremental delta and direction. A release or a lost capture ends the drag and
 * can apply a deferred clear of edit selections if the pointer never moved. A one-shot timer
 * started by the press enters slot edit mode on the UI thread, but only if no drag move and no
 * release came first.
 */
using System;
using System.Timers;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

using MainApplication.WindowsCommon.App;

namespace MainApplication.WindowsCommon.SAMUICommon
{
    public class SAMDraggableGrid : Grid
    {
        /// <summary>
        /// Starts at -1 and is passed to every position-manager call as this child's identity.
        /// </summary>
        public int slotID = -1;
        public Dictionary<string, string> propertyDict;

        public SlotArrangementType slotArrangementType;
        public AutoPositionSiblingType autoPositionSiblingType;
        
        public double currentHeightOrWidth = -1;
        public double minHeightOrWidth = -1;
        public double maxHeightOrWidth = -1;

        public bool isMaximized;

        private bool isDraggable;
        /// <summary>
        /// Set when a press starts the edit-mode timer; cleared by a real drag move, by a bypass
        /// action, or once the timer callback runs.
        /// </summary>
        private bool enterSlotEditModeWhenTimerFires;
        /// <summary>
        /// True from a press handled by the processor until the interaction ends or is cancelled;
        /// the timer callback will not enter edit mode while it is false.
        /// </summary>
        private bool isWaitingForMouseUp;
        private bool didMoveBeforeMouseUp;
        /// <summary>
        /// Stored in root coordinates, because GetPosition is passed null.
        /// </summary>
        private Point lastMousePos = new Point(-1, -1);
        private SelectionState _selectionState;
        /// <summary>
        /// Holds clear instructions from a press until processInteractionEnd, which applies and
        /// then drops them.
        /// </summary>
        private ClearEditSelectionData clearEditSelectionData;
        public PositionManagementInterface positionManagementInterface;
        public SlotInterface slotInterface;
        public MouseDownProcessorInterface mouseDownProcessorInterface;

        /// <summary>
        /// Edit-mode timer delay in milliseconds.
        /// </summary>
        private double slotEditModeDelta = 200;
        /// <summary>
        /// The processor receives the previous press time, because this value is only updated after
        /// the processor call.
        /// </summary>
        private DateTime lastMouseDownTimeStamp = DateTime.UtcNow;

        public SAMDraggableGrid()
        {
            AddHandler(MouseDownEvent, new MouseButtonEventHandler(mouseDown));
            AddHandler(MouseMoveEvent, new MouseEventHandler(mouseMove));
            AddHandler(MouseUpEvent, new MouseButtonEventHandler(mouseUp));
            AddHandler(LostMouseCaptureEvent, new MouseEventHandler(mouseCaptureLost));
        }

        #region -- Mouse Events --
        private void mouseDown(object sender, MouseButtonEventArgs e)
        {
            // Without a position manager a press does nothing at all.
            if (positionManagementInterface == null)
            {
                Console.WriteLine("!!!SAMDraggableGrid.mouseDown: positionManagementDelegate is null. Skipping processing");
                return;
            }

            if (CustomMouseHandler.Instance.ignoreMouseDownEvents())
            {
                return;
            }

            // Defaults used when there is no processor: select as activeSelected and transmit the
            // selection.
            SelectionState dataSelectionState = SelectionState.activeSelected;
            bool transmitSelectionState = true;
            bool notifyOfSelectionConfigurationChange = false;
            bool requestEditSelectionRange = false;

            if (mouseDownProcessorInterface != null)
            {
                // Resets the per-press flags before the processor is consulted.
                isWaitingForMouseUp = true;
                didMoveBeforeMouseUp = false;

                SelectionData selectionData = mouseDownProcessorInterface.getSelectionDataForItemWithSelectionState(selectionState, lastMouseDownTimeStamp, positionManagementInterface.getEditSelectionCount());

                if (selectionData == null)
                {
                    Console.WriteLine("!!!SAMDraggableGrid.mouseDown: Error: The mouseDownProcessorInterface returned nil. Skipping processing!!!");
                    return;
                }
                
                dataSelectionState = selectionData.selectionState;
                transmitSelectionState = selectionData.transmitSelectionState;
                notifyOfSelectionConfigurationChange = selectionData.notifyOfSelectionConfigurationChange;
                requestEditSelectionRange = selectionData.requestEditSelectionRange;
                if (selectionData.clearEditSelectionData != null)
                {
                    // clearImmediately clears now and drops any pending instructions; any other
                    // action is stored and resolved on release.
                    if (selectionData.clearEditSelectionData.clearAction == ClearEditSelectionAction.clearImmediately)
                    {
                        positionManagementInterface.clearEditSelections();
                        clearEditSelectionData = null;
                    }
                    else
                    {
                        this.clearEditSelectionData = selectionData.clearEditSelectionData;
                    }
                }

                if (selectionData.editModeTimerAction == EditModeTimerAction.startTimer)
                {
                    enterSlotEditModeWhenTimerFires = true;

                    // AutoReset is false, so it fires once; Elapsed runs off the UI thread, which
                    // is why the callback goes through the dispatcher.
                    var editModeTimer = new Timer(slotEditModeDelta) { AutoReset = false };
                    editModeTimer.Elapsed += enterSlotEditModeIfNeeded;
                    editModeTimer.Enabled = true;
                }
                else if (selectionData.editModeTimerAction == EditModeTimerAction.bypassTimer)
                {
                    // With neither timer action, the flag is left as it was.
                    enterSlotEditModeWhenTimerFires = false;
                }

                lastMouseDownTimeStamp = DateTime.UtcNow;
            }
            

            EditStartRequestResult editStartRequestResult = positionManagementInterface.startEditingForChildWithPropertyDict(propertyDict, slotID);

            // selectAndEditStartGranted sets both flags, selectGranted only selects,
            // editStartGranted only drags, and any other result does neither.
            bool updateSelectionState = editStartRequestResult == EditStartRequestResult.selectGranted || editStartRequestResult == EditStartRequestResult.selectAndEditStartGranted;
            bool beginDragOperation = editStartRequestResult == EditStartRequestResult.editStartGranted || editStartRequestResult == EditStartRequestResult.selectAndEditStartGranted;

            if (updateSelectionState)
            {
                positionManagementInterface.setChildSelectionState(dataSelectionState, slotID, requestEditSelectionRange, transmitSelectionState, notifyOfSelectionConfigurationChange);
            }

            if (beginDragOperation)
            {
                isDraggable = true;
                positionManagementInterface?.bringChildToFrontWithSlotID(slotID);

                // Baseline position for the first move delta.
                lastMousePos = e.GetPosition(null);
                // Capture keeps moves and the release coming to this grid even outside its bounds;
                // losing capture also ends the interaction.
                Mouse.Capture(this);
            }
            else
            {
                isDraggable = false;
            }
        }

        private void mouseMove(object sender, MouseEventArgs e)
        {
            if (!isDraggable || positionManagementInterface == null)
            {
                return;
            }

            if (CustomMouseHandler.Instance.ignoreMouseMoveEvents())
            {
                return;
            }

            Point currentPoint = e.GetPosition(null);
            // Skips a repeated position so that no zero delta is reported and the press still
            // counts as a click.
            if (lastMousePos == currentPoint)
            {
                return;
            }

            didMoveBeforeMouseUp = true;
            // A real move cancels any pending entry into edit mode.
            enterSlotEditModeWhenTimerFires = false;

            // Example: moving from (100,50) to (104,47) gives delta (4,-3), xDirection right and
            // yDirection up.
            Point delta = new Point(currentPoint.X - lastMousePos.X, currentPoint.Y - lastMousePos.Y);
            
            DragDirectionX xDirection = DragDirectionX.none;
            if (currentPoint.X > lastMousePos.X)
            {
                xDirection = DragDirectionX.right;
            }
            else if (currentPoint.X < lastMousePos.X)
            {
                xDirection = DragDirectionX.left;
            }

            DragDirectionY yDirection = DragDirectionY.none;
            if (currentPoint.Y > lastMousePos.Y)
            {
                yDirection = DragDirectionY.down;                
            }
            else if (currentPoint.Y < lastMousePos.Y)
            {
                yDirection = DragDirectionY.up;
            }

            // Updated after the delta is computed, so each report covers only the step since the
            // previous move.
            lastMousePos = currentPoint;

            positionManagementInterface.childWithSlotIDMoved(slotID, delta, xDirection, yDirection);
        }

        private void mouseUp(object sender, MouseButtonEventArgs e)
        {
            if (CustomMouseHandler.Instance.ignoreMouseUpEvents())
            {
                return;
            }
            processInteractionEnd();
        }

        private void mouseCaptureLost(object sender, MouseEventArgs e)
        {
            processInteractionEnd();
        }

        private void processInteractionEnd()
        {
            if (positionManagementInterface == null)
            {
                return;
            }

            isWaitingForMouseUp = false;

            if (isDraggable)
            {
                // Cleared before capture is released, so the LostMouseCapture raised by the
                // release does not end editing a second time.
                isDraggable = false;
                ReleaseMouseCapture();

                positionManagementInterface.endEditingOnChildWithSlotID(slotID);
            }

            // The deferred clear only applies to a click without movement; a reselectState other
            // than none takes priority, clearing and then reselecting this slot without a range
            // request.
            if (!didMoveBeforeMouseUp && clearEditSelectionData != null)
            {
                if (SelectionState.none != clearEditSelectionData.reselectState)
                {
                    positionManagementInterface.clearEditSelections();
                    positionManagementInterface.setChildSelectionState(clearEditSelectionData.reselectState, slotID, false, clearEditSelectionData.transmitSelection, clearEditSelectionData.notifyOfSelectionConfigurationChange);
                }
                else if (clearEditSelectionData.clearAction == ClearEditSelectionAction.clearOnMouseUpIfPositionUnchanged)
                {
                    positionManagementInterface.clearEditSelections();
                }
            }

            // Dropped in every case, so it cannot affect a later press.
            this.clearEditSelectionData = null;
        }

        /// <summary>
        /// Only resets the flags: it does not release capture, notify the position manager or touch
        /// the pending clear data.
        /// </summary>
        public void cancelInteraction()
        {
            isDraggable = false;
            isWaitingForMouseUp = false;
            didMoveBeforeMouseUp = false;
        }
        #endregion

        /// <summary>
        /// The setter pushes the state to slotInterface on every assignment, even when the value is
        /// unchanged.
        /// </summary>
        public SelectionState selectionState
        {
            get
            {
                return _selectionState;
            }
            set
            {
                _selectionState = value;
                setSelectionState(_selectionState);
            }
        }

        public void minimize()
        {
            if (positionManagementInterface != null)
            {
                positionManagementInterface.minimizeChildWithSlotID(slotID);
            }
        }

        public void maximize()
        {
            if (positionManagementInterface != null)
            {
                positionManagementInterface.maximizeChildWithSlotID(slotID);
            }
        }

        public bool removeSelf()
        {
            // Returns false when there is no position manager; otherwise it returns the manager's
            // result.
            return (positionManagementInterface != null) && positionManagementInterface.removeChildWithSlotID(slotID);
        }

        public bool isPrePostSlot()
        {
            return false;
        }

        public void moveToAltLocation(bool isUserTriggered)
        {
            if (positionManagementInterface != null)
            {
                positionManagementInterface.moveSlotToAlternateLocationWithStartingSlotID(slotID, isUserTriggered);
            }
        }

        public bool scrollsHorizontally()
        {
            return (positionManagementInterface != null) && positionManagementInterface.scrollsHorizontally();
        }

        private void setSelectionState(SelectionState selectionState)
        {
            if (slotInterface != null)
            {
                slotInterface.configureForSlotSelectionState(selectionState);
            }
        }

        private void enterSlotEditModeIfNeeded(object source, ElapsedEventArgs e)
        {
            // Runs on the UI thread, so the flag is read and changed there rather than on the
            // timer thread.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (enterSlotEditModeWhenTimerFires)
                {
                    if (!isWaitingForMouseUp && slotInterface != null)
                    {
                        slotInterface.enterSlotEditMode();
                    }
                    // Cleared whether or not edit mode was entered, so each timer acts at most
                    // once.
                    enterSlotEditModeWhenTimerFires = false;
                }
            }));
        }
    }
}
