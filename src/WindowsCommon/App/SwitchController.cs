/*
 * Controls a thumb image that sits at one of a list of offsets within a grid, horizontally or
 * vertically. setSwitchIndex shows an index silently; the ControlInteractionInterface methods run
 * a drag that follows the mouse between the outermost positions and snaps to the nearest one on
 * release, and setSwitchIndexWithPoint snaps directly. Snapping goes through userMovedThumbTo, the
 * only path that notifies indexInterface, and it does so only when the index changes. Fill
 * positionData before any call, because with empty data every index operation returns early.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MainApplication.WindowsCommon.App.Interfaces;
using MainApplication.WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor.Interfaces;

namespace MainApplication.WindowsCommon.App
{
    /// <summary>
    /// moves a switch thumb between fixed positions; dragging or clicking it tells the indexInterface the new index
    /// </summary>
    public class SwitchController : ControlInteractionInterface
    {
        // (thumb offset from the left or top edge of parentGrid, index of that position)
        public List<(double, int)> positionData = new List<(double, int)>();
        public bool usesOnOffLabel = true;
        public bool isHorizontal;
        public string childID = "switch";
        public IndexInterface indexInterface;
        /// <summary>
        /// Holds the index value from positionData, not a list position; it starts at 0.
        /// </summary>
        public int currentPositionIndex { get; private set; }

        // MARK: Private Variables

        private Grid parentGrid;
        private Image switchThumb;
        private TextBlock offLabel;
        private TextBlock onLabel;

        private bool isDragging;
        /// <summary>
        /// The distance from the thumb's leading edge to the mouse at drag start, kept so the thumb
        /// does not jump to put its edge under the pointer.
        /// </summary>
        private double dragGrabOffset;
        private double dragThumbOffset;

        // MARK: Construction

        public SwitchController(Grid parentGrid, Image switchThumb, TextBlock offLabel, TextBlock onLabel, bool isHorizontal)
        {
            this.parentGrid = parentGrid;
            this.switchThumb = switchThumb;
            this.offLabel = offLabel;
            this.onLabel = onLabel;
            this.isHorizontal = isHorizontal;
        }

        // MARK: Index Setting

        // engine side: shows the index without telling the indexInterface
        public void setSwitchIndex(int index)
        {
            // Looks up the position by index value; an index with no position is ignored and
            // changes nothing.
            int positionDataIndex = positionData.FindIndex(position => position.Item2 == index);
            if (positionDataIndex < 0)
            {
                return;
            }

            currentPositionIndex = index;
            // During a drag the index and labels update, but the thumb stays under the mouse.
            if (!isDragging)
            {
                placeThumb(positionData[positionDataIndex].Item1);
            }
            updateLabels();
        }

        // user side: a click on the switch moves the thumb to the position nearest the point
        public void setSwitchIndexWithPoint(Point point)
        {
            // Centres the thumb on the point: with a 20-wide thumb, a click at X 30 gives offset
            // 20, which snaps to 22 rather than 2 on a 2/22 switch.
            double thumbOffset = (isHorizontal ? point.X : point.Y) - thumbLength() / 2;
            userMovedThumbTo(thumbOffset);
        }

        // MARK: ControlInteractionInterface

        public void mouseCaptureStartedOnControlWithID(string childID)
        {
            if (positionData.Count == 0)
            {
                return;
            }

            isDragging = true;
            // Starts from the current index's offset; if no position has that index, Find returns
            // a default tuple and the offset is 0.
            dragThumbOffset = positionData.Find(position => position.Item2 == currentPositionIndex).Item1;
            // Example: with the thumb at 2 and the mouse at 10, the grab offset is 8 and stays 8
            // for the whole drag.
            dragGrabOffset = mouseOffsetInParentGrid() - dragThumbOffset;
        }

        public void mouseDraggedOnControlWithID(string childID, Point dragDelta)
        {
            if (!isDragging)
            {
                return;
            }

            // the thumb follows the mouse between the first and the last position
            double firstOffset = double.MaxValue;
            double lastOffset = double.MinValue;
            foreach ((double, int) position in positionData)
            {
                firstOffset = Math.Min(firstOffset, position.Item1);
                lastOffset = Math.Max(lastOffset, position.Item1);
            }

            // Example: mouse at 35 with grab offset 8 gives 27, which is clamped to 22 on a 2/22
            // switch.
            dragThumbOffset = Math.Min(Math.Max(mouseOffsetInParentGrid() - dragGrabOffset, firstOffset), lastOffset);
            placeThumb(dragThumbOffset);
        }

        public void mouseCaptureEndedOnControlWithID(string controlID)
        {
            if (!isDragging)
            {
                return;
            }

            isDragging = false;
            // Snaps from where the drag left the thumb, so on a 2/22 switch a release above 12
            // lands on 22.
            userMovedThumbTo(dragThumbOffset);
        }

        public void mouseDidDoubleClickOnControl(string controlID)
        {
        }

        public void mouseDidRightClickOnControl(string controlID)
        {
        }

        // MARK: Private Methods

        // snaps the thumb to the position nearest thumbOffset and reports a changed index
        private void userMovedThumbTo(double thumbOffset)
        {
            if (positionData.Count == 0)
            {
                return;
            }

            (double, int) nearestPosition = positionData[0];
            foreach ((double, int) position in positionData)
            {
                // Strict less-than keeps the earlier entry on a tie, so an offset of exactly 12
                // between 2 and 22 snaps to the one listed first.
                if (Math.Abs(position.Item1 - thumbOffset) < Math.Abs(nearestPosition.Item1 - thumbOffset))
                {
                    nearestPosition = position;
                }
            }

            int previousIndex = currentPositionIndex;
            currentPositionIndex = nearestPosition.Item2;
            // The thumb is placed even when the index is unchanged, which returns it from a drag
            // to its snapped spot.
            placeThumb(nearestPosition.Item1);
            updateLabels();

            // Notifies only on a real change, so a click on the current position stays silent.
            if (currentPositionIndex != previousIndex && indexInterface != null)
            {
                indexInterface.indexChanged(currentPositionIndex, childID);
            }
        }

        private void placeThumb(double thumbOffset)
        {
            if (isHorizontal)
            {
                switchThumb.HorizontalAlignment = HorizontalAlignment.Left;
                switchThumb.Margin = new Thickness(thumbOffset, 0, 0, 0);
            }
            else
            {
                switchThumb.VerticalAlignment = VerticalAlignment.Top;
                switchThumb.Margin = new Thickness(0, thumbOffset, 0, 0);
            }
        }

        // the label of the current state shows; index 0 is off
        private void updateLabels()
        {
            // Any index other than 0 counts as on, and Hidden keeps each label's layout space.
            offLabel.Visibility = usesOnOffLabel && currentPositionIndex == 0 ? Visibility.Visible : Visibility.Hidden;
            onLabel.Visibility = usesOnOffLabel && currentPositionIndex != 0 ? Visibility.Visible : Visibility.Hidden;
        }

        private double mouseOffsetInParentGrid()
        {
            Point mousePosition = Mouse.GetPosition(parentGrid);
            return isHorizontal ? mousePosition.X : mousePosition.Y;
        }

        private double thumbLength()
        {
            // ActualWidth is 0 before layout, so a click at that point is treated as a point at
            // the thumb's leading edge.
            return isHorizontal ? switchThumb.ActualWidth : switchThumb.ActualHeight;
        }
    }
}
