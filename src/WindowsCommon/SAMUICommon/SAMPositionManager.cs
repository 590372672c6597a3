using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

using MainApplication.WindowsCommon.App;


namespace MainApplication.WindowsCommon.SAMUICommon
{
    public class SAMPositionManager : PositionManagementInterface
    {
        public string positionManagerID = "";
        /// <summary>
        /// This value means append a new slot at the end rather than insert at an index.
        /// </summary>
        public const int newSlotIndexIdentifier = -1;
        /// <summary>
        /// Returned when no slot or selection applies, and also stored as a reset edit target.
        /// </summary>
        public const int notWithinSlotIdentifier = -2;
        private const int startingDropLocationViewID = -1;

        /// <summary>
        /// Stays -1 until an edit is granted. It is set to notWithinSlotIdentifier after a cancel.
        /// </summary>
        public int editTargetedSlotID { get; private set; } = -1;
        public int slotIDAtEditStart { get; private set; } = -1;
        //used to restore selection state after drag if a binLayout deletion is cancelled
        //used also to produce a pre-change snapshot if selection changes in the middle of a sort
        private (int, bool) priorActiveSelectionData = (-1, false);
        //required to respond properly to Binlayout's requests for new locations for items when dragged, but before an active state is set
        private int preReorderActiveItemSlotID = -1;
        
        private bool editTargetedSlotChangedPosition = false;
        private bool nonContiguousEditSelectionGroupIsCollapsing = false;
        private int lastGroupEditTargetSlotID = -1;
        private bool selectionGroupIsContiguous = false;
        private bool groupEditIsInProcess = false;
        
        private List<Rect> slots = new List<Rect>();
        public List<SAMDraggableGrid> views = new List<SAMDraggableGrid>();
        private List<SAMDropLocationGrid> dropLocationViews = new List<SAMDropLocationGrid>();
        /// <summary>
        /// Lists views whose size animation is running, so the did-minimize and did-maximize hooks
        /// fire on completion.
        /// </summary>
        private List<int> childSlotIDsChangingSize = new List<int>();
        /// <summary>
        /// A snapshot of each edit-selected slot and its propertyDict, rebuilt on every selection
        /// change. Reorder callbacks report it as the before state.
        /// </summary>
        private List<(int, Dictionary<string, string>)> preReorderEditSelectionData = new List<(int, Dictionary<string, string>)>();
        private List<int> collapsingEditSelectionGroupIDs = new List<int>();
        
        private SAMListItemGrouperData listItemGrouperData = null;
        private System.Windows.Controls.UserControl highlightGrouper = null;
        
        private System.Windows.Controls.Canvas contentCanvas = null;
        private System.Windows.Controls.ScrollViewer scrollView = null;
        private double scrollViewLogicalWidth = 1000;
        private double contentCanvasLogicalHeight = 1000;
        /// <summary>
        /// Set only inside mutateSlotProperties. It suppresses recalcSlots and nested mutation
        /// until cleared.
        /// </summary>
        private bool isAutoMutatingSlots = false;
        private bool isModifyingPropertiesInConfigurationMethod = false;
        private bool isAddingChildrenInConfigurationMethod = false;
        protected bool disableAnimations = false;
        private bool childIsBeingAdded = false;
        private Size lastScrollViewSize = new Size();
        
        private int autoScrollRefireInterval = 25;
        private int showChildRetryInterval = 25;
        private float artificialMoveDelta = 12; //how far to move a child per autoScroll timer firing
        private Point lastMouseDelta = new Point(0, 0);

        private bool edgeDragAutoScrollIsActive = false;
        private System.Timers.Timer autoScrollTimer = null;
        private DragDirectionX autoScrollingXDirection = DragDirectionX.none;
        private DragDirectionY autoScrollingYDirection = DragDirectionY.none;


        //=============================================
        // MARK: Management Type Properties
        //=============================================

        //Fixed
        private SlotArrangementType slotArrangementType = SlotArrangementType.valueCount;
        
        //Mutating Only
        private AutoMutatingManagementType autoMutatingManagementType = AutoMutatingManagementType.valueCount;
        private SlotArrangementType lastSlotArrangementType = SlotArrangementType.valueCount;
        
        //One Dimensional Management Only
        private AutoPositionSiblingType autoPositionSiblingType = AutoPositionSiblingType.valueCount;
        /// <summary>
        /// A value of -1 leaves that side of the drag unclamped.
        /// </summary>
        private double startingDragBoundary = -1;
        private double endingDragBoundary = -1;
        private ResizeParentRequestInterface resizeParentRequestInterface;

        //Reorder interface- used by DragDropStyle.duringDragDropBeforeOrAfter and .onDragEndDropBeforeOrAfter
        private ReorderManagementInterface reorderManagementInterface;

        //GridVertical Only
        private GridAutoSlotGapSizingType gridAutoSlotGapSizingType = GridAutoSlotGapSizingType.valueCount;  //used only by GridVerticalScroll

        //=============================================
        // MARK: Slot Arrangement Type Properties
        //=============================================

        //One Dimensional Management, Grid Management
        public double topMarginMax { get; private set; } = 20.0;
        private double currentTopMargin = 20.0;

        //One Dimensional Management, Auto Mutating Management
        public double rightMarginMinNoScroll = 0.0;

        //One Dimensional Management, Grid Management
        public double bottomMarginMax { get; private set; } = 20.0;
        private double currentBottomMargin = 20.0;

        //One Dimensional Management, Grid Management
        public double leftMarginMax { get; private set; } = 20.0;
        private double currentLeftMargin = 20.0;

        //One Dimensional Managment, Auto Mutating Management
        public double rightMarginMax { get; private set; } = 20.0;
        private double currentRightMargin = 20.0;

        //Grid Management
        private double currentGapBetweenSlotsX = 20.0;
        private double currentGapBetweenSlotsY = 20.0;

        //One Dimensional Management
        private double currentSlotWidth = 20.0;
        private double currentSlotHeight = 20.0;

        //One Dimensional Management
        private bool autoSizeToNonDragDimension = false;

        //One Dimensional Management
        private bool autoSizeMaxWidthToLogicalScrollViewWidth = false;
        private bool lastAutoSizeToNonDragDimensionValue = false;  //we monitor this to know when to recalcSlots

        //One Dimensional Management Only
        private bool autoGrowSelectedSlot = false;

        //One Dimensional Only
        private SAMDecorationGrid firstSlotLeadingDecorationView = null;

        //One Dimensional Only
        private SAMDecorationGrid lastSlotTrailingDecorationView = null;

        //Grid Management
        private int pageColumnCount = 0;
        private int pageRowCount = 0;
        private List<double> columnLocations = null;
        private List<double> rowLocations = null;
        /// <summary>
        /// This only grows during a layout pass, and recalcSlots resets it to 0 first.
        /// </summary>
        private double greatestColumnLocation = 0;
        private double greatestRowLocation = 0;

        //Grid Vertical/Horizontal Scroll Only
        private bool centerRowsOrColumnsInNonScrollDimension = false;


        //=============================================
        // MARK: Animation Properties
        //=============================================

        //One Dimensional, or Auto Mutating management
        //Sibling adjustment for any frame, not limited by shape change alone
        public TimeSpan animationDurSiblingAutoPositionDuringDrag = TimeSpan.FromSeconds(0.23);

        //One Dimensional Management, or Auto Mutating management
        //Child view move on drag end
        public TimeSpan animationDurViewPositionOnDragEnd = TimeSpan.FromSeconds(0.23);

        //One Dimensional management, and Auto Mutating
        public TimeSpan animationDurViewDeleted = TimeSpan.FromSeconds(0.23);

        //General
        public TimeSpan animationDurNewChildHighlight = TimeSpan.FromSeconds(0.23);
        public TimeSpan animationDurSlotRecalc = TimeSpan.FromSeconds(0.23);
        public TimeSpan animationDurIncreaseValue = TimeSpan.FromSeconds(0.23);
        private Rect cachedAutoScrollRect = new Rect(0, 0, 0, 0);


        //=============================================
        // MARK: Connector Line Properties
        //=============================================

        //One Dimensional Management
        private double connectorGraphicLineWidthMin = -1;
        private double connectorGraphicLineWidthMax = -1;
        private double currentConnectorGraphicLineWidth = -1;
        private System.Windows.Shapes.Path connectorLinePath = null;
        private PathGeometry connectorLinePathGeometry = null;
        private Brush connectorGraphicLineColor = null;

        //Grid Management
        private double radius = -1;
        private double topOrRightRadiusMarginOffset = 0.0;

        //Fixed
        private double connectorLineYOffset = 10.0;  //Used for OneDimensionalManagementType.vertical and both GridManagementTypes. Specifies the Y distance from the top (OneDimensionalManagementType.vertical, GridManagementType.gridHorizontal), or to the right (GridManagementType.gridVertical) of the contentCanvas
        
        //Fixed
        private ConnectorLineType connectorLineType = ConnectorLineType.none;



        //=============================================
        // MARK: Accessors
        //=============================================
        public bool isInEditMode { get; private set; } = false;
        public bool disableAutoScroll = true;  //subclasses can set this to control autoscrolling. 
        public bool bypassAllAnimations = false;  //lets subclasses immediately bypass all animations

        public bool supportsMultipleEditSelections = false;  //set to true to stipulate that you would like to use multiple-edit-selection (MES)
        public bool cancelEditingOnNextEvent = false;
        public bool manageCursorVisibilityDuringEdit = true;

        /// <summary>
        /// Sorted ascending with no duplicates. Group logic reads the first and last entries as the
        /// group's ends.
        /// </summary>
        public List<int> editSelectedSlotIDs { get; private set; } = new List<int>();

        //Hooks to properties from the containing view controller
        private ScrollViewer scrollViewAccessor { get { return scrollView; } set { if (scrollView != null) { scrollView.SizeChanged -= scrollViewSizeChanged; } scrollView = value; scrollView.SizeChanged += scrollViewSizeChanged; scrollViewLogicalWidth = scrollView.Width; } }
        public double topMarginMin { get; private set; }
        public double currentTopMarginAccessor { get { return currentTopMargin; }
            set
            {
                // The recalc test compares the requested value, not the clamped one. A value
                // clamped back to the old margin still triggers a recalc.
                bool calcColumnCountAndLocations = false;
                if (value != currentTopMargin)
                {
                    calcColumnCountAndLocations = true;
                }

                if (value < topMarginMin)
                {
                    currentTopMargin = topMarginMin;
                }
                else if (value > topMarginMax)
                {
                    currentTopMargin = topMarginMax;
                }
                else { currentTopMargin = value; }
                
                // The recalc runs with animations disabled, so a setter change jumps views
                // straight into place.
                if (calcColumnCountAndLocations)
                {
                    disableAnimations = true;
                    recalcSlots();
                    disableAnimations = false;
                }
            }
        }
        public double bottomMarginMin { get; private set; }
        public double currentBottomMarginAccessor { get { return currentBottomMargin; }
            set
            {
                bool calcColumnCountAndLocations = false;
                if (value != currentBottomMargin)
                {
                    calcColumnCountAndLocations = true;
                }

                if (value < bottomMarginMin)
                {
                    currentBottomMargin = bottomMarginMin;
                }
                else if (value > bottomMarginMax)
                {
                    currentBottomMargin = bottomMarginMax;
                }
                else { currentBottomMargin = value; }
                
                if (calcColumnCountAndLocations)
                {
                    disableAnimations = true;
                    recalcSlots();
                    disableAnimations = false;
                }
            }
        }
        public double leftMarginMin { get; private set; }
        public double currentLeftMarginAccessor { get { return currentLeftMargin; }
            set
            {
                bool calcColumnCountAndLocations = false;
                if (value != currentLeftMargin)
                {
                    calcColumnCountAndLocations = true;
                }

                //NOTE leftMarginMin is set and animated via setCurrentLeftMargin, and used for the calculation for autoMutatingVertialScrollViews
                if (value < leftMarginMin)
                {
                    currentLeftMargin = leftMarginMin;
                }
                else if (value > leftMarginMax)
                {
                    currentLeftMargin = leftMarginMax;
                }
                else { currentLeftMargin = value; }
                
                if (calcColumnCountAndLocations)
                {
                    disableAnimations = true;
                    recalcSlots();
                    disableAnimations = false;
                }
            }
        }
        public double rightMarginMin { get; private set; }
        public double currentRightMarginAccessor { get { return currentRightMargin; }
            set
            {
                bool calcColumnCountAndLocations = false;
                if (value != currentRightMargin)
                {
                    calcColumnCountAndLocations = true;
                }

                //NOTE rightMarginMin is set and animated via setCurrentLeftMargin, and used for the calculation for autoMutatingVertialScrollViews
                if (value < rightMarginMin)
                {
                    currentRightMargin = rightMarginMin;
                }
                else if (value > rightMarginMax)
                {
                    currentRightMargin = rightMarginMax;
                }
                else { currentRightMargin = value; }

                if (calcColumnCountAndLocations)
                {
                    disableAnimations = true;
                    recalcSlots();
                    disableAnimations = false;
                }
            }
        }
        public double minGapBetweenSlotsX { get; private set; }
        public double maxGapBetweenSlotsX { get; private set; }
        public double currentGapBetweenSlotsXAccessor { get { return currentGapBetweenSlotsX; }
            set
            {
                bool calcColumnCountAndLocations = false;
                if (value != currentGapBetweenSlotsX)
                {
                    calcColumnCountAndLocations = true;
                }


                if (value < minGapBetweenSlotsX)
                {
                    currentGapBetweenSlotsX = minGapBetweenSlotsX;
                }
                else if (value > maxGapBetweenSlotsX)
                {
                    currentGapBetweenSlotsX = maxGapBetweenSlotsX;
                }
                else { currentGapBetweenSlotsX = value; }

                if (calcColumnCountAndLocations)
                {
                    disableAnimations = true;
                    recalcSlots();
                    disableAnimations = false;
                }
            }
        }
        public double minGapBetweenSlotsY { get; private set; }
        public double maxGapBetweenSlotsY { get; private set; }
        public double currentGapBetweenSlotsYAccessor { get { return currentGapBetweenSlotsY; }
            set
            {
                bool calcColumnCountAndLocations = false;
                if (value != currentGapBetweenSlotsY)
                {
                    calcColumnCountAndLocations = true;
                }

                if (value < minGapBetweenSlotsY)
                {
                    currentGapBetweenSlotsY = minGapBetweenSlotsY;
                }
                else if (value > maxGapBetweenSlotsY)
                {
                    currentGapBetweenSlotsY = maxGapBetweenSlotsY;
                }
                else { currentGapBetweenSlotsY = value; }

                if (calcColumnCountAndLocations)
                {
                    disableAnimations = true;
                    recalcSlots();
                    disableAnimations = false;
                }
            }
        }
        public double minSlotWidth { get; private set;}
        public double maxSlotWidth { get; private set; }
        public double currentSlotWidthAccessor { get { return currentSlotWidth; }
            set
            {
                bool calcColumnCountAndLocations = false;
                if (value != currentSlotWidth)
                {
                    calcColumnCountAndLocations = true;
                }

                if (value < minSlotWidth)
                {
                    currentSlotWidth = minSlotWidth;
                }
                else if (value > maxSlotWidth)
                {
                    currentSlotWidth = maxSlotWidth;
                }
                else { currentSlotWidth = value; }

                if (calcColumnCountAndLocations)
                {
                    disableAnimations = true;
                    recalcSlots();
                    disableAnimations = false;
                }
            }
        }
        public double minSlotHeight { get; private set; }
        public double maxSlotHeight { get; private set; }
        public double currentSlotHeightAccessor { get { return currentSlotHeight; }
            set
            {
                bool calcColumnCountAndLocations = false;
                if (value != currentSlotHeight)
                {
                    calcColumnCountAndLocations = true;
                }

                if (value < minSlotHeight)
                {
                    currentSlotHeight = minSlotHeight;
                }
                else if (value > maxSlotHeight)
                {
                    currentSlotHeight = maxSlotHeight;
                }
                else { currentSlotHeight = value; }

                if (calcColumnCountAndLocations)
                {
                    disableAnimations = true;
                    recalcSlots();
                    disableAnimations = false;
                }
            }
        }
        public int pageColumnCountAccessor { get { return pageColumnCount; }
            set
            {
                // Page counts are not clamped, and changing one recalculates with animations.
                if (value != pageColumnCount)
                {
                    pageColumnCount = value;
                    recalcSlots();
                }
            }
        }
        public int pageRowCountAccessor { get { return pageRowCount; }
            set
            {
                if (value != pageRowCount)
                {
                    pageRowCount = value;
                    recalcSlots();
                }
            }
        }


        //=============================================
        // MARK: Configuration Management
        //=============================================

        //One Dimensional Management
        public bool configureForOneDimensionalManagement(
            OneDimensionalPositionManagementType oneDimensionalManagementType,
            AutoPositionSiblingType autoPositionSiblingType,
            System.Windows.Controls.ScrollViewer scrollView,
            System.Windows.Controls.Canvas contentCanvas,
            Point firstSlotTopLeftPoint,
            double gapBetweenSlots,
            double minSlotWidth,
            double maxSlotWidth,
            double minSlotHeight,
            double maxSlotHeight,
            bool autoSizeToNonDragDimension,
            bool autoSizeMaxWidthToLogicalScrollViewWidth,
            bool autoGrowSelectedSlot,
            double connectorGraphicLineWidthMin,
            double connectorGraphicLineWidthMax,
            Brush connectorGraphicLineColor,
            double connectorLineRadius,
            ConnectorLineType connectorLineType,
            SAMDecorationGrid firstSlotLeadingDecorationView,
            SAMDecorationGrid lastSlotTrailingDecorationView,
            ReorderManagementInterface reorderManagementInterface,
            bool matchBottomAndRightMarginsToFirstSlotTopLeftPoint = false,
            double animationDurSiblingAutoPositionDuringDrag = 0.23,
            double animationDurViewPositionOnDragEnd = 0.23,
            double animationDurViewDeleted = 0.23,
            double animationDurNewChildHighlight = 0.23,
            double animationDurSlotRecalc = 0.23,
            double animationDurIncreaseValue = 0.01)
        {
            this.reorderManagementInterface = reorderManagementInterface;
            
            // While this flag is set, each accessor below only stores its value. The single
            // recalcSlots at the end does the layout.
            isModifyingPropertiesInConfigurationMethod = true;

            scrollViewAccessor = scrollView;
            this.contentCanvas = contentCanvas;
            this.autoGrowSelectedSlot = autoGrowSelectedSlot;

            // Add Slot Arrangement Type - horizontal or vertical
            if (oneDimensionalManagementType == OneDimensionalPositionManagementType.horizontal)
            {
                slotArrangementType = SlotArrangementType.horizontal;
            }
            else
            {
                slotArrangementType = SlotArrangementType.vertical;
            }
            lastSlotArrangementType = slotArrangementType;

            // Add AutoPositionSiblingType - during drag, on drag end, or drag end drop before or after
            this.autoPositionSiblingType = autoPositionSiblingType;

            // Make sure the OneDimensionalAutoMutating function is set to its default 
            this.autoMutatingManagementType = AutoMutatingManagementType.valueCount;

            // Set current Top Margin to whatever was passed in first slot origin point Y
            topMarginMin = firstSlotTopLeftPoint.Y;
            // Setting min and max to the same value fixes the margin, and the accessor clamps
            // every later assignment to it.
            topMarginMax = topMarginMin;
            currentTopMarginAccessor = topMarginMin;

            // Set current Left Margin to whatever was passed in first slot origin point X
            leftMarginMin = firstSlotTopLeftPoint.X;
            leftMarginMax = leftMarginMin;
            currentLeftMarginAccessor = leftMarginMin;

            if (matchBottomAndRightMarginsToFirstSlotTopLeftPoint)
            {
                // Set current Bottom Margin to whatever was passed in first slot origin point Y
                bottomMarginMin = topMarginMin;
                bottomMarginMax = bottomMarginMin;
                currentBottomMarginAccessor = bottomMarginMin;

                // Set current Right Margin to whatever was passed in first slot origin point X
                rightMarginMin = leftMarginMin;
                rightMarginMax = rightMarginMin;
                currentRightMarginAccessor = rightMarginMin;
            }
            else
            {
                // Set current Bottom Margin / Right Margin to the top and left margins
                bottomMarginMin = topMarginMin;
                bottomMarginMax = bottomMarginMin;
                currentBottomMarginAccessor = bottomMarginMin;
                rightMarginMin = leftMarginMin;
                rightMarginMax = leftMarginMin;
                currentRightMarginAccessor = rightMarginMin;
            }

            // As dictated by OneDimensionalManagement Type, animate or fix Gap Between Slots
            minGapBetweenSlotsX = gapBetweenSlots;
            // One gap value is used on both axes, fixed by equal min and max.
            maxGapBetweenSlotsX = gapBetweenSlots;
            currentGapBetweenSlotsXAccessor = gapBetweenSlots;
            minGapBetweenSlotsY = gapBetweenSlots;
            maxGapBetweenSlotsY = gapBetweenSlots;
            currentGapBetweenSlotsYAccessor = gapBetweenSlots;

            this.minSlotWidth = minSlotWidth;
            this.maxSlotWidth = maxSlotWidth;
            currentSlotWidthAccessor = minSlotWidth;

            this.minSlotHeight = minSlotHeight;
            this.maxSlotHeight = maxSlotHeight;
            currentSlotHeightAccessor = minSlotHeight;

            // Slots Non-Draggable Dimension Auto-Sizing AutoSize to fit only scrollView height when true, and do not use maxBinSize as max height
            this.autoSizeToNonDragDimension = autoSizeToNonDragDimension;

            // When true, auto size slot width to scrollViewWidth
            this.autoSizeMaxWidthToLogicalScrollViewWidth = autoSizeMaxWidthToLogicalScrollViewWidth;
            // Keeping the last value lets a later change to autoSizeToNonDragDimension be
            // detected.
            lastAutoSizeToNonDragDimensionValue = this.autoSizeToNonDragDimension;

            //animation durations
            this.animationDurSiblingAutoPositionDuringDrag = TimeSpan.FromSeconds(animationDurSiblingAutoPositionDuringDrag);
            this.animationDurViewPositionOnDragEnd = TimeSpan.FromSeconds(animationDurViewPositionOnDragEnd);
            this.animationDurViewDeleted = TimeSpan.FromSeconds(animationDurViewDeleted);
            this.animationDurNewChildHighlight = TimeSpan.FromSeconds(animationDurNewChildHighlight);
            this.animationDurSlotRecalc = TimeSpan.FromSeconds(animationDurSlotRecalc);
            this.animationDurIncreaseValue = TimeSpan.FromSeconds(animationDurIncreaseValue);

            //connector line properties
            this.connectorGraphicLineWidthMin = connectorGraphicLineWidthMin;
            this.connectorGraphicLineWidthMax = connectorGraphicLineWidthMax;
            this.currentConnectorGraphicLineWidth = connectorGraphicLineWidthMax;
            this.connectorGraphicLineColor = connectorGraphicLineColor;
            this.radius = connectorLineRadius;
            this.connectorLineType = connectorLineType;

            // One Dimensional Management Only decoration views
            if (this.firstSlotLeadingDecorationView != null)
            {
                // A decoration from an earlier configuration is removed from the canvas before
                // being replaced.
                this.contentCanvas.Children.Remove(this.firstSlotLeadingDecorationView);
            }
            this.firstSlotLeadingDecorationView = firstSlotLeadingDecorationView;

            if (this.lastSlotTrailingDecorationView != null)
            {
                this.contentCanvas.Children.Remove(this.lastSlotTrailingDecorationView);
            }
            this.lastSlotTrailingDecorationView = lastSlotTrailingDecorationView;

            isModifyingPropertiesInConfigurationMethod = false;
            
            // Resize the contentCanvas with paramaters supplied above
            recalcSlots();

            return true;
        }

        private bool configureForGridManagement(
            GridPositionManagementType gridManagementType,
            AutoPositionSiblingType autoPositionSiblingType,
            System.Windows.Controls.ScrollViewer scrollView,
            System.Windows.Controls.Canvas contentCanvas,
            Point firstSlotTopLeftPoint,
            double minGapBetweenSlotsX,
            double maxGapBetweenSlotsX,
            double minGapBetweenSlotsY,
            double maxGapBetweenSlotsY,
            double minSlotWidth,
            double maxSlotWidth,
            double minSlotHeight,
            double maxSlotHeight,
            int pageRowCount,
            int pageColumnCount,
            double connectorGraphicLineWidthMin,
            double connectorGraphicLineWidthMax,
            Brush connectorGraphicLineColor,
            double connectorLineYOffset,
            double connectorLineRadius,
            ConnectorLineType connectorLineType,
            double connectorLineTopOrRightRadiusMarginOffset,
            SAMDecorationGrid firstSlotLeadingDecorationView,
            SAMDecorationGrid lastSlotTrailingDecorationView,
            ReorderManagementInterface reorderManagementInterface,
            double animationDurSiblingAutoPositionDuringDrag = 0.23,
            double animationDurViewPositionOnDragEnd = 0.23,
            double animationDurViewDeleted = 0.23,
            double animationDurNewChildHighlight = 0.23,
            double animationDurSlotRecalc = 0.23,
            double animationDurIncreaseValue = 0.01)
        {
            isModifyingPropertiesInConfigurationMethod = true;

            scrollViewAccessor = scrollView;
            this.contentCanvas = contentCanvas;

            // Add Slot Arrangement Type - GridHorizontalScroll or GridVerticalScroll
            if (gridManagementType == GridPositionManagementType.gridHorizontalScroll)
            {
                slotArrangementType = SlotArrangementType.gridHorizontalScroll;
            }
            else
            {
                slotArrangementType = SlotArrangementType.gridVerticalScroll;
            }
            lastSlotArrangementType = slotArrangementType;

            // Add BinDragDesinationType - during drag, on drag end, or drag end drop before or after
            this.reorderManagementInterface = reorderManagementInterface;
            this.autoPositionSiblingType = autoPositionSiblingType;

            // Make sure the OneDimensionalAutoMutating function is set to its default 
            this.autoMutatingManagementType = AutoMutatingManagementType.valueCount;

            // Set current Top Margin to whatever was passed in first slot origin point Y
            topMarginMax = firstSlotTopLeftPoint.Y;
            // Only the maximum is set here, so the minimum keeps its earlier value. The accessor
            // clamps to whichever is in place.
            currentTopMarginAccessor = topMarginMax;


            // Set current Left Margin to whatever was passed in first slot origin point X
            leftMarginMax = firstSlotTopLeftPoint.X;
            currentLeftMarginAccessor = leftMarginMax;

            this.minGapBetweenSlotsX = minGapBetweenSlotsX;
            this.maxGapBetweenSlotsX = maxGapBetweenSlotsX;
            this.minGapBetweenSlotsY = minGapBetweenSlotsY;
            this.maxGapBetweenSlotsY = maxGapBetweenSlotsY;
            this.currentGapBetweenSlotsXAccessor = maxGapBetweenSlotsX;
            this.currentGapBetweenSlotsYAccessor = maxGapBetweenSlotsY;

            this.minSlotWidth = minSlotWidth;
            this.maxSlotWidth = maxSlotWidth;
            this.currentSlotWidthAccessor = maxSlotWidth;

            this.minSlotHeight = minSlotHeight;
            this.maxSlotHeight = maxSlotHeight;
            this.maxSlotHeight = maxSlotHeight;
            this.currentSlotHeightAccessor = maxSlotHeight;

            // Each page-count setter recalculates, which the configuration flag suppresses. The
            // locations are computed explicitly next.
            this.pageColumnCountAccessor = pageColumnCount;
            this.calcColumnLocations();

            this.pageRowCountAccessor = pageRowCount;
            this.calcRowLocations();

            // Slots Non-Draggable Dimension Auto-Sizing AutoSize to fit only scrollView height when true, and do not use maxBinSize as max height
            this.autoSizeToNonDragDimension = false;

            //animation durations
            this.animationDurSiblingAutoPositionDuringDrag = TimeSpan.FromSeconds(animationDurSiblingAutoPositionDuringDrag);
            this.animationDurViewPositionOnDragEnd = TimeSpan.FromSeconds(animationDurViewPositionOnDragEnd);
            this.animationDurViewDeleted = TimeSpan.FromSeconds(animationDurViewDeleted);
            this.animationDurNewChildHighlight = TimeSpan.FromSeconds(animationDurNewChildHighlight);
            this.animationDurSlotRecalc = TimeSpan.FromSeconds(animationDurSlotRecalc);
            this.animationDurIncreaseValue = TimeSpan.FromSeconds(animationDurIncreaseValue);

            //connector line properties
            this.connectorGraphicLineWidthMin = connectorGraphicLineWidthMin;
            this.currentConnectorGraphicLineWidth = connectorGraphicLineWidthMax;
            this.connectorGraphicLineColor = connectorGraphicLineColor;
            this.connectorLineYOffset = connectorLineYOffset;
            this.radius = connectorLineRadius;
            this.topOrRightRadiusMarginOffset = connectorLineTopOrRightRadiusMarginOffset;
            this.connectorLineType = connectorLineType;

            // One Dimensional Management Only decoration views
            if (this.firstSlotLeadingDecorationView != null)
            {
                this.contentCanvas.Children.Remove(this.firstSlotLeadingDecorationView);
            }
            this.firstSlotLeadingDecorationView = firstSlotLeadingDecorationView;

            if (this.lastSlotTrailingDecorationView != null)
            {
                this.contentCanvas.Children.Remove(this.lastSlotTrailingDecorationView);
            }
            this.lastSlotTrailingDecorationView = lastSlotTrailingDecorationView;

            isModifyingPropertiesInConfigurationMethod = false;

            // Resize the contentCanvas with paramaters supplied above
            recalcSlots();

            return true;
        }

        //Auto Mutating Management
        public bool configureForAutoMutatingManagement(
            AutoMutatingManagementType autoMutatingManagementType,
            AutoPositionSiblingType autoPositionSiblingType,
            System.Windows.Controls.ScrollViewer scrollView,
            System.Windows.Controls.Canvas contentCanvas,

            double topMarginMin,
            double topMarginMax,
            double leftMarginMin,
            double leftMarginMax,
            double rightMarginMin,
            double rightMarginMax,
            double bottomMarginMin,
            double bottomMarginMax,

            double minGapBetweenSlotsX,
            double maxGapBetweenSlotsX,
            double minGapBetweenSlotsY,
            double maxGapBetweenSlotsY,

            double minSlotWidth,
            double maxSlotWidth,
            double minSlotHeight,
            double maxSlotHeight,

            GridAutoSlotGapSizingType gridAutoSlotGapSizingType,
           
            ResizeParentRequestInterface resizeParentRequestInterface,

            List<SAMDraggableGrid> childViews,   //optional

            double connectorGraphicLineWidthMin,
            double connectorGraphicLineWidthMax,
            Brush connectorGraphicLineColor,
            double connectorLineYOffset,
            double connectorLineRadius,
            double connectorLineTopOrRightRadiusMarginOffset,
            ConnectorLineType connectorLineType,
            
            SAMDecorationGrid firstSlotLeadingDecorationView,
            SAMDecorationGrid lastSlotTrailingDecorationView,

            ReorderManagementInterface reorderManagementInterface,
            bool centerRowsOrColumnsInNonScrollDimension = false,
            double animationDurSiblingAutoPositionDuringDrag = 0.23,
            double animationDurViewPositionOnDragEnd = 0.23,
            double animationDurViewDeleted = 0.23,
            double animationDurNewChildHighlight = 0.23,
            double animationDurSlotRecalc = 0.23,
            double animationDurIncreaseValue = 0.1)
        {
            isModifyingPropertiesInConfigurationMethod = true;

            // Add Slot Arrangement Type - horizontal or vertical
            if (autoMutatingManagementType == AutoMutatingManagementType.autoMutatingHorizontal)
            {
                // The mapping is inverted on purpose: autoMutatingHorizontal starts as a vertical
                // line and autoMutatingVertical as a horizontal one. mutateSlotProperties may then
                // switch either to a grid.
                slotArrangementType = SlotArrangementType.vertical;
            }
            else if (autoMutatingManagementType == AutoMutatingManagementType.autoMutatingVertical)
            {
                slotArrangementType = SlotArrangementType.horizontal;
            }
            else
            {
                // An unsupported type leaves the configuration flag cleared, and no other property
                // is changed.
                System.Console.WriteLine("!!!Invalid AutoMutatingManagementType passed to SAMPositionManager.configureForAutoMutatingManagement!!!");
                isModifyingPropertiesInConfigurationMethod = false;
                return false;
            }
            lastSlotArrangementType = slotArrangementType;
            this.autoMutatingManagementType = autoMutatingManagementType;

            // Properties common to both Grid subtypes:
            scrollViewAccessor = scrollView;
            this.contentCanvas = contentCanvas;
            this.gridAutoSlotGapSizingType = gridAutoSlotGapSizingType;
            this.resizeParentRequestInterface = resizeParentRequestInterface;
            this.reorderManagementInterface = reorderManagementInterface;

            // Add BinDragDesinationType - during drag, on drag end, or drag end drop before or after
            this.autoPositionSiblingType = autoPositionSiblingType;

            // Set current margins to the passed values
            this.topMarginMin = topMarginMin;
            this.topMarginMax = topMarginMax;
            currentTopMarginAccessor = topMarginMax;
            this.bottomMarginMin = bottomMarginMin;
            this.bottomMarginMax = bottomMarginMax;
            currentBottomMarginAccessor = bottomMarginMax;
            this.leftMarginMin = leftMarginMin;
            this.leftMarginMax = leftMarginMax;
            currentLeftMarginAccessor = leftMarginMax;
            this.rightMarginMin = rightMarginMin;
            // The original right-margin minimum is kept separately in rightMarginMinNoScroll.
            rightMarginMinNoScroll = rightMarginMin;
            this.rightMarginMax = rightMarginMax;
            currentRightMarginAccessor = rightMarginMax;

            // Animate or fix Gap Between Slots
            this.minGapBetweenSlotsX = minGapBetweenSlotsX;
            this.maxGapBetweenSlotsX = maxGapBetweenSlotsX;
            this.currentGapBetweenSlotsXAccessor = maxGapBetweenSlotsX;
            this.minGapBetweenSlotsY = minGapBetweenSlotsY;
            this.maxGapBetweenSlotsY = maxGapBetweenSlotsY;
            this.currentGapBetweenSlotsYAccessor = maxGapBetweenSlotsY;

            this.minSlotWidth = minSlotWidth;
            this.maxSlotWidth = maxSlotWidth;
            this.currentSlotWidthAccessor = maxSlotWidth;

            this.minSlotHeight = minSlotHeight;
            this.maxSlotHeight = maxSlotHeight;
            this.currentSlotHeightAccessor = maxSlotHeight;

            autoSizeToNonDragDimension = false;
            this.centerRowsOrColumnsInNonScrollDimension = centerRowsOrColumnsInNonScrollDimension;

            //animation durations
            this.animationDurSiblingAutoPositionDuringDrag = TimeSpan.FromSeconds(animationDurSiblingAutoPositionDuringDrag);
            this.animationDurViewPositionOnDragEnd = TimeSpan.FromSeconds(animationDurViewPositionOnDragEnd);
            this.animationDurViewDeleted = TimeSpan.FromSeconds(animationDurViewDeleted);
            this.animationDurNewChildHighlight = TimeSpan.FromSeconds(animationDurNewChildHighlight);
            this.animationDurSlotRecalc = TimeSpan.FromSeconds(animationDurSlotRecalc);
            this.animationDurIncreaseValue = TimeSpan.FromSeconds(animationDurIncreaseValue);

            // The flag is cleared before the children are added, so manageChild runs with setters
            // and recalcs live.
            isModifyingPropertiesInConfigurationMethod = false;

            //connector line properties
            this.connectorGraphicLineWidthMin = connectorGraphicLineWidthMin;
            this.connectorGraphicLineWidthMax = connectorGraphicLineWidthMax;
            this.currentConnectorGraphicLineWidth = connectorGraphicLineWidthMax;
            this.connectorGraphicLineColor = connectorGraphicLineColor;
            this.connectorLineYOffset = connectorLineYOffset;
            this.radius = connectorLineRadius;
            this.topOrRightRadiusMarginOffset = connectorLineTopOrRightRadiusMarginOffset;
            this.connectorLineType = connectorLineType;

            // One Dimensional Management Only decoration views
            if (this.firstSlotLeadingDecorationView != null)
            {
                this.contentCanvas.Children.Remove(this.firstSlotLeadingDecorationView);
            }
            this.firstSlotLeadingDecorationView = firstSlotLeadingDecorationView;

            if (this.lastSlotTrailingDecorationView != null)
            {
                this.contentCanvas.Children.Remove(this.lastSlotTrailingDecorationView);
            }
            this.lastSlotTrailingDecorationView = lastSlotTrailingDecorationView;

            if (childViews != null)
            {
                isAddingChildrenInConfigurationMethod = true;
                // Passing childViews replaces every managed view. Old views leave the canvas and
                // the slots are rebuilt from the new list in order.
                foreach (SAMDraggableGrid view in views)
                {
                    this.contentCanvas.Children.Remove(view);
                }
                views.Clear();
                slots.Clear();
                foreach (SAMDraggableGrid view in childViews)
                {
                    manageChild(view, false, SAMPositionManager.newSlotIndexIdentifier);
                }
                isAddingChildrenInConfigurationMethod = false;
            }

            //Resize view, then call mutateSlotProperties
            mutateSlotProperties();
            // mutateSlotProperties runs first to choose margins, gaps and the arrangement, and
            // recalcSlots then lays out with them.
            recalcSlots();

            return true;
        }



        //=============================================
        // MARK: Group Header Management
        //=============================================

        public void addSlotGroupers(SAMListItemGrouperData listItemGrouperData)
        {
            // Groupers need at least one slot, because their cut-off is measured against the last
            // slot's bottom.
            if (views.Count == 0)
            {
                return;
            }
            
            if (!isOneDimensionalManagementType())
            {
                System.Console.WriteLine("!!!SAMPositionManager.createSlotGroupers: Ignoring attempt to create slot groupers, as only one-dimensional management types currently support slot groupers!!!");
                return;
            }

            // Existing groupers are removed first, so a call after a resize replaces them rather
            // than stacking.
            removeAllSlotGroupers();

            double additionalFirstGroupTopMargin;
            if (currentGapBetweenSlotsY > 0)
            {
                additionalFirstGroupTopMargin = currentGapBetweenSlotsY / 2.0;
            }
            else
            {
                additionalFirstGroupTopMargin = 0.0;
            }
            // Each grouper spans groupSize slots and their inner gaps, plus half a gap. For
            // example, 3 slots 40 high with gap 10 give 120 + 20 + 5 = 145.
            double groupHeight = listItemGrouperData.groupSize * currentSlotHeight + currentGapBetweenSlotsY * (listItemGrouperData.groupSize - 1) + additionalFirstGroupTopMargin;

            double currentSlotGrouperLocationPointY;
            if (listItemGrouperData.firstGroupUsesGrouper)
            {
                currentSlotGrouperLocationPointY = currentTopMargin;
            }
            else
            {
                currentSlotGrouperLocationPointY = currentTopMargin + groupHeight;
            }

            // Groupers are cut off at the bottom of the last slot.
            double furthestChildViewOriginPoint = slots[slots.Count - 1].Bottom;

            for (int i = 0; i < listItemGrouperData.groupers.Count; i++)
            {
                contentCanvas.Children.Add(listItemGrouperData.groupers[i]);

                var groupTransform = new TranslateTransform();
                groupTransform.X = currentLeftMargin + listItemGrouperData.leftMargin;
                groupTransform.Y = currentSlotGrouperLocationPointY + listItemGrouperData.topMargin;
                listItemGrouperData.groupers[i].RenderTransform = groupTransform;
                listItemGrouperData.groupers[i].Width = maxSlotWidth - listItemGrouperData.rightMargin;
                listItemGrouperData.groupers[i].Height = groupHeight - listItemGrouperData.bottomMargin;

                // A grouper reaching past the last slot ends the loop. It is dropped if less than
                // half a group of slots remains under it, otherwise it is trimmed to that bottom.
                if (listItemGrouperData.groupers[i].Height + currentSlotGrouperLocationPointY > furthestChildViewOriginPoint)
                {
                    if (furthestChildViewOriginPoint > currentSlotGrouperLocationPointY)
                    {
                        if (i == 0)
                        {
                            // The data is stored so that removeAllSlotGroupers removes the grouper
                            // just added. That call also clears the stored data.
                            this.listItemGrouperData = listItemGrouperData;
                            removeAllSlotGroupers();
                            return;
                        }
                        else if (furthestChildViewOriginPoint - currentSlotGrouperLocationPointY < groupHeight / 2.0)
                        {
                            contentCanvas.Children.Remove(listItemGrouperData.groupers[i]);
                            break;
                        }
                        else
                        {
                            listItemGrouperData.groupers[i].Height = furthestChildViewOriginPoint - currentSlotGrouperLocationPointY;
                        }
                    }
                    break;
                }

                // The position advances by two group heights, so groupers cover alternate groups.
                currentSlotGrouperLocationPointY = currentSlotGrouperLocationPointY + groupHeight * 2.0;
            }
            this.listItemGrouperData = listItemGrouperData;
            // Groupers are added after the slots, so the slots are raised above them.
            bringAllSlotsToFront();
        }

        public void removeAllSlotGroupers()
        {
            if (listItemGrouperData == null)
                return;
            
            foreach (UserControl grouper in listItemGrouperData.groupers)
            {
                contentCanvas.Children.Remove(grouper);
            }
            listItemGrouperData = null;
        }
        
        #region - Multiple Edit Selection

        public void addHighlightGrouper(UserControl highlightGrouper)
        {
            this.highlightGrouper = highlightGrouper;
        }

        public void showHighlightGrouper(int startingSlot, int endingSlot,
            double leftMargin, double rightMargin,
            double topMargin, double bottomMargin)
        {
            if (highlightGrouper == null)
            {
                System.Console.WriteLine("!!!SAMPositionManager.showHighlightGrouper: highlightGrouper view is null!!!");
                return;
            }

            int start, end;
            // The two slot IDs may come in either order. They are swapped so the grouper always
            // runs from the lower slot to the higher.
            if (childSlotIDIsValid(startingSlot) && childSlotIDIsValid(endingSlot))
            {
                if (startingSlot > endingSlot)
                {
                    start = endingSlot;
                    end = startingSlot;
                }
                else
                {
                    start = startingSlot;
                    end = endingSlot;
                }
            }
            else
            {
                System.Console.WriteLine("!!!SAMPositionManager.showEditTargetGrouperForStartingSlotID: Invalid slot IDs passed. HighlightGrouper will not be displayed!!!");
                return;
            }

            // Each show adds the grouper to the canvas again, so hideHighlightGrouper must run
            // between shows.
            contentCanvas.Children.Add(highlightGrouper);

            var groupTransform = new TranslateTransform();
            groupTransform.X = slots[start].X + leftMargin;
            groupTransform.Y = slots[start].Y + topMargin;
            highlightGrouper.RenderTransform = groupTransform;
            highlightGrouper.Width = slots[start].Width - leftMargin - rightMargin;
            // The height runs from the start slot's top offset to the end slot's bottom, less the
            // bottom margin, so it covers every slot in the range.
            highlightGrouper.Height = slots[end].Bottom - groupTransform.Y - bottomMargin;

            highlightGrouper.bringToFront();

            scrollContentViewIfChildViewObscured(new Rect(groupTransform.X, groupTransform.Y, highlightGrouper.Width, highlightGrouper.Height));
        }

        public void hideHighlightGrouper()
        {
            if (highlightGrouper == null)
            {
                System.Console.WriteLine("!!!SAMPositionManager.hideHighlightGrouper: Logic Error: method called when this.highlightGrouper is null!!!");
                return;
            }

            contentCanvas.Children.Remove(highlightGrouper);
        }

        public void removeHighlightGrouper()
        {
            if (highlightGrouper == null)
            {
                System.Console.WriteLine("!!!SAMPositionManager.removeHighlightGrouper: Logic Error: method called when this.highlightGrouper is null!!!");
                return;
            }

            contentCanvas.Children.Remove(highlightGrouper);
            highlightGrouper = null;
        }
        #endregion




        //=============================================
        // MARK: Child Management
        //=============================================
        public bool manageChild(SAMDraggableGrid child, bool isOrphanable, int insertSlotAtIndex, bool autoScrollIfNeeded = true)
        {
            // insertSlotAtIndex must be an existing index or newSlotIndexIdentifier (-1). To
            // append, pass -1, because slots.Count itself is rejected.
            if (insertSlotAtIndex != SAMPositionManager.newSlotIndexIdentifier)
            {
                if (insertSlotAtIndex < 0 || insertSlotAtIndex >= slots.Count)
                {
                    System.Console.WriteLine("!!!Invalid insertSlotAtIndex value passed to SAMPositionManager.manageChildController!!!");
                    return false;
                }
            }

            child.slotArrangementType = slotArrangementType;
            child.autoPositionSiblingType = autoPositionSiblingType;

            // The new rect always follows the current last slot. On an insert, the recalcSlots
            // call further down moves every view to its real slot.
            Rect newSlotRect = rectForNewSlot(SAMPositionManager.notWithinSlotIdentifier, child);
            slots.Add(newSlotRect);
            sizeContentCanvasForCurrentSlots();
            contentCanvas.Children.Add(child);

            //we position both the view and its drop cover at 0,0 because they both have renderTransforms that we modify on user events
            Canvas.SetTop(child, 0);
            Canvas.SetLeft(child, 0);

            if (SAMPositionManager.newSlotIndexIdentifier == insertSlotAtIndex)
            {
                views.Add(child);
            }
            else
            {
                //all views greater than or equal to the insertion index are moving up
                for (int i = views.Count - 1; i >= insertSlotAtIndex; i--)
                {
                    // Views at and after the insertion point are renumbered before the child is
                    // inserted, so slotID stays equal to the list index.
                    views[i].slotID = views[i].slotID + 1;
                }

                views.Insert(insertSlotAtIndex, child);
            }

            if (SAMPositionManager.newSlotIndexIdentifier == insertSlotAtIndex)
            {
                child.slotID = views.Count - 1;
            }
            else
            {
                child.slotID = insertSlotAtIndex;
            }

            child.positionManagementInterface = this;
            
            var viewTransform = new TranslateTransform();
            viewTransform.X = newSlotRect.X;
            viewTransform.Y = newSlotRect.Y;
            child.RenderTransform = viewTransform;
            child.Width = newSlotRect.Width;
            child.Height = newSlotRect.Height;
            
            if (reorderManagementInterface != null)
            {
                if (SAMPositionManager.newSlotIndexIdentifier == insertSlotAtIndex)
                {
                    //if there is only one view, we need to make drop locations above and below
                    if (slots.Count == 1)
                    {
                        // Drop locations are kept at slots.Count + 1, one before each slot plus
                        // one after the last. For example, 3 children have 4: before 0, between 0
                        // and 1, between 1 and 2, and after 2.
                        createOuterDropLocationGrid(child.slotID, true);
                    }
                    else
                    {
                        //if this is not the first child, the preceding drop location must be resized
                        if (dropLocationViews.Count > 0)
                        {
                            // The previous trailing outer drop location now sits between the old
                            // last slot and this child, so it is moved into that gap. A new
                            // trailing one is created next.
                            var dropLocationViewFrame = getInnerDropLocationGridRect(child.slotID - 1, dropLocationViews[child.slotID]);

                            TranslateTransform dropTransform = new TranslateTransform();
                            dropTransform.X = dropLocationViewFrame.X;
                            dropTransform.Y = dropLocationViewFrame.Y;
                            dropLocationViews[child.slotID].RenderTransform = dropTransform;
                            dropLocationViews[child.slotID].Width = dropLocationViewFrame.Width;
                            dropLocationViews[child.slotID].Height = dropLocationViewFrame.Height;
                        }
                    }
                    //either way, we need to make a view below
                    createOuterDropLocationGrid(child.slotID, false);
                }
                else
                {
                    // An insert appends only one drop location, and recalcDropLocationViews then
                    // repositions all of them in index order.
                    createOuterDropLocationGrid(child.slotID, false);
                }
                
                //will be true only when SAMListDynamicGrid is being configured for initial child set via configurationForAutoMutatingManagement
                if (isAddingChildrenInConfigurationMethod)
                {
                    //getting a little jump conditions here, but this works. didn't want to write more code for this temporary solution
                    return true;
                }

                //only recalc slots if we are inserting, because we have Slots data for all others
                if (SAMPositionManager.newSlotIndexIdentifier != insertSlotAtIndex)
                {
                    recalcSlots();
                }

                //we don't scroll in autoMutating for simplicity's sake, since there is only one view
                if (isAutoMutatingSubtype())
                {
                    // childIsBeingAdded makes animateChild place views immediately during this
                    // mutation. The check on isAutoMutatingSlots stops the mutation from running
                    // reentrantly.
                    if (!isAutoMutatingSlots)
                    {
                        childIsBeingAdded = true;
                        mutateSlotProperties();
                        childIsBeingAdded = false;
                    }
                }
                else if (autoScrollIfNeeded)
                {
                    scrollContentViewIfChildViewObscured(newSlotRect);
                }
            }
            else
            {
                //only recalc slots if we are inserting, because we have Slots data for all others
                if (SAMPositionManager.newSlotIndexIdentifier != insertSlotAtIndex)
                {
                    recalcSlots();
                }

                if (isAutoMutatingSubtype())
                {
                    if (!isAutoMutatingSlots)
                    {
                        childIsBeingAdded = true;
                        mutateSlotProperties();
                        childIsBeingAdded = false;
                    }
                }
                else if (autoScrollIfNeeded)
                {
                    scrollContentViewIfChildViewObscured(newSlotRect);
                }
            }

            //recalcSlots calls this, but if we don't call recalc slots above
            if (!isAutoMutatingSubtype())
            {
                // This is the only decoration update for appends, because those skip recalcSlots.
                calcDecorationViewPositioning();
            }

            return true;
        }
        
        public bool removeChild(int slotID)
        {
            // Children cannot be removed while an edit is in process. The method returns false and
            // nothing changes.
            if (isInEditMode)
            {
                return false;
            }
            
            if (!childSlotIDIsValid(slotID))
            {
                System.Console.WriteLine("!!!SAMPositionManager.removeChild called with out of bounds child ID!!!");
                return false;
            }

            var view = views[slotID];

            //NOTE: we don't remove the drop locations here because we want them to animate out, so we remove them later in ManagementController.deleteView method
            
            contentCanvas.Children.Remove(view);
            // After removal the views from slotID onward sit one index lower.
            // removeSlotForDeletedChild renumbers them and moves each into the slot before it.
            views.Remove(view);

            //if autoposit or any method requiring decorations is in use, this method removes a slot rect and animates the remaining views up a place
            //otherwise, it removes the last slot because only one view is guaranteed to exist for each slot
            removeSlotForDeletedChild(slotID);

            //resize contentCanvas to remaining slots + header sizes
            sizeContentCanvasForCurrentSlots();

            return true;
        }


        //=============================================
        // MARK: Selection Management
        //=============================================
        
        //this should be called before setting a new active selection
        public void unselectAll()
        {
            foreach (SAMDraggableGrid view in views)
            {
                view.selectionState = SelectionState.unSelected;
            }

            editSelectedSlotIDs.Clear();
        }
        
        public void clearActiveSelection()
        {
            foreach (SAMDraggableGrid view in views)
            {
                if (SelectionState.activeSelected == view.selectionState)
                {
                    view.selectionState = SelectionState.unSelected;
                    // At most one view is active, so the search stops at the first one found. An
                    // activeEditSelected view keeps its edit selection.
                    return;
                }
                else if (SelectionState.activeEditSelected == view.selectionState)
                {
                    view.selectionState = SelectionState.editSelected;
                    return;
                }
            }
        }
        
        public void minimizeSlots()
        {
            // The fields are set directly, so no min/max clamp applies and only one recalc runs.
            currentSlotWidth = minSlotWidth;
            currentSlotHeight = minSlotHeight;
            recalcSlots();
        }

        public void maximizeSlots()
        {
            currentSlotWidth = maxSlotWidth;
            currentSlotHeight = maxSlotHeight;
            recalcSlots();
        }

        // Set all bins to an arbitrary size
        public void setSlotsToSize(Size size)
        {
            currentSlotWidth = size.Width;
            currentSlotHeight = size.Height;
            recalcSlots();
        }





        //=============================================
        // MARK: SAMDraggableGridDelegate methods
        //=============================================

        // Min to Max Edit Transition Callbacks
        protected void didMinimizeChild(int childID) { }
        protected void didMaximizeChild(int childID) { }
        protected void willMinimizeChild(int childID) { }
        protected void willMaximizeChild(int childID) { }

        // Selection Methods
        //can be overriden. subclasses can use this to transmit a selection state back to a mouldingController
        public virtual void setSelectionState(SelectionState selectionState, int slotID, bool forceSelection = false)
        {
            // During an edit, selection changes are accepted only for the targeted view.
            if (isInEditMode && slotID != editTargetedSlotID)
            {
                return;
            }
            processChildAtSlotID(slotID, selectionState);
        }

        //can be overridden
        public virtual void selectionConfigurationChanged() { }
        

        //NOTE: currently this method is primarily used by SAMListView - use caution with new mouldings
        public void sizeSlotWidthsForLogicalScrollViewSize()
        {
            calcLogicalScrollViewWidth();
            // Only the maximum is changed. One-dimensional vertical slots take their width from
            // maxSlotWidth when rebuilt.
            maxSlotWidth = scrollViewLogicalWidth;
            recalcSlots();
        }


        // validation
        //can be used by subclasses during interface operations validation to make sure a slotID they are about to use is valid
        public bool childSlotIDIsValid(int childID)
        {
            if (childID >= 0 && childID < slots.Count)
            {
                return true;
            }
            return false;
        }


        // Delete all added children from both contentCanvas and slots
        
        //NOTE: currently this method is primarily used by SAMListView - use caution with new mouldings
        public void removeAllChildren()
        {
            //only really necessary to call, but we remove edit selections only because SAMListView and other listy things have activeSelections and editSelections tracked at a list level
            clearEditSelections();

            //again only really necessary to call, but we remove the active selection only because SAMListView and other listy things have activeSelections and editSelections tracked at a list level
            clearActiveSelection();

            //removing all children
            if (views.Count > 0)
            {
                // Children are removed from the end so the remaining indexes stay valid.
                // removeChild refuses during edit mode.
                for (int i = views.Count - 1; i >= 0; i--)
                {
                    removeChild(i);
                }
            }

            //remobing drop view
            if (dropLocationViews != null && dropLocationViews.Count > 0)
            {
                for (int i = 0; i < dropLocationViews.Count; i++)
                {
                    contentCanvas.Children.Remove(dropLocationViews[i]);
                }
                // Drop locations are removed here, because removeChild leaves them in place.
                dropLocationViews.RemoveAll(removeAllDropLocationViewsPredicateMethod);
            }
        }

        
        //=============================================
        // MARK: Selection State Queries
        //=============================================

        //returns true if there is an active selection - in moulding terms, this means that there is a selected bin
        public bool hasActiveSelection()
        {
            if (childSlotIDIsValid(indexOfActiveSelectedSlot()))
            {
                return true;
            }
            
            if (childSlotIDIsValid(indexOfActiveEditSelectedSlot()))
            {
                return true;
            }

            return false;
        }

        // Get the index of the bin that is currently selected
        public int indexOfActiveSelectedSlot()
        {
            for (int i = 0; i < views.Count; i++)
            {
                if (views[i].selectionState == SelectionState.activeSelected)
                {
                    return i;
                }
            }
            // notWithinSlotIdentifier (-2) means no view is active.
            return SAMPositionManager.notWithinSlotIdentifier;
        }

        public int indexOfActiveEditSelectedSlot()
        {
            for (int i = 0; i < views.Count; i++)
            {
                if (views[i].selectionState == SelectionState.activeEditSelected)
                {
                    return i;
                }
            }
            return SAMPositionManager.notWithinSlotIdentifier;
        }

        public int indexOfSingleEditSelectedSlot()
        {
            if (editSelectedSlotIDs.Count == 1)
            {
                return editSelectedSlotIDs[0];
            }
            return SAMPositionManager.notWithinSlotIdentifier;
        }

        public bool hasEditSelectedSlot()
        {
            for (int i = 0; i < views.Count; i++)
            {
                if (views[i].selectionState == SelectionState.editSelected)
                {
                    return true;
                }
            }
            return false;
        }

        public bool hasUnSelectedSlot()
        {
            for (int i = 0; i < views.Count; i++)
            {
                if (views[i].selectionState == SelectionState.unSelected)
                {
                    return true;
                }
            }
            return false;
        }

        
        public void scrollChildIntoView(int slotID)
        {
            if (!childSlotIDIsValid(slotID))
            {
                System.Console.WriteLine("!!!SAMPositionManager.scrollChildIntoViewWithSlotID: invalid slotID received!!!");
                return;
            }
            
            scrollContentViewIfChildViewObscured(slots[slotID]);
        }
                //NOTE: used only by the mouldingService when editing multiple items - set selection to a list of
        //indexes that will all be active and editable as a group
        //Use extreme caution if you are using this method
        public void setEditSelectionGroup(List<int> slotIDs, bool scrollIntoView = true)
        {
            // An invalid ID stops the loop, and the IDs before it stay selected.
            clearEditSelections();

            foreach (int slotID in slotIDs)
            {
                if (childSlotIDIsValid(slotID))
                {
                    if (SelectionState.activeSelected == views[slotID].selectionState)
                    {
                        setSelectionState(SelectionState.activeEditSelected, slotID, false);
                    }
                    else
                    {
                        setSelectionState(SelectionState.editSelected, slotID, false);
                    }

                    addChildToSelectionGroupWithIndex(slotID);
                }
                else
                {
                    System.Console.WriteLine("!!!SAMPositionManager.setEditSelectionGroupWithData: received array contains one or more invalid slotIDs. Aborting method!!!");
                    return;
                }
            }

            if (scrollIntoView)
            {
                scrollSelectionGroupIntoView();
            }
        }


        public void scrollSelectionGroupIntoView()
        {
            // A single selected item is not treated as a group.
            if (editSelectedSlotIDs.Count <= 1)
            {
                System.Console.WriteLine("!!!SAMPositionManager.scrollSelectionGroupIntoView: there is no selection group!!!");
                return;
            }

            //we just use the top-left point of the first selected view as the x,y, so as to make sure this selection group is fully visible
            //in case it is so long that the last one is hidden by the max scroll line of the contentView
            double x = slots[editSelectedSlotIDs[0]].Left;
            // The rect starts 10 above the first member's top. For example, a member at Y 200
            // gives y = 190.
            double y = slots[editSelectedSlotIDs[0]].Top - 10.0;  //we scoot it up so that the shift container has some space

            //this will be the width of the first slot
            double width = slots[editSelectedSlotIDs[0]].Width;

            //this is the distance from y down to the bottom-most point
            double height = slots[editSelectedSlotIDs[editSelectedSlotIDs.Count -1]].Top + slots[editSelectedSlotIDs[editSelectedSlotIDs.Count - 1]].Height - y;

            Size size = new Size((float)width, (float)height);
            Point origin = new Point(x, y);

            scrollContentViewIfChildViewObscured(new Rect(origin, size));
        }

        public bool restorePriorActiveSelection()
        {
            // Nothing is restored unless a prior active selection was cached and its slot still
            // exists.
            if (!childSlotIDIsValid(priorActiveSelectionData.Item1))
            {
                return false;
            }

            SelectionState selectionState = SelectionState.activeSelected;
            if (priorActiveSelectionData.Item2)
            {
                selectionState = SelectionState.activeEditSelected;
            }

            processChildAtSlotID(priorActiveSelectionData.Item1, selectionState);
            return true;
        }


        //=============================================
        // MARK: Private Methods: Basic Operations
        //=============================================

        private int getIndexOfHoveredSlot(Point center, Rect draggingViewFrame, int draggingChildSlotID)
        {
            int numSlots = slots.Count;
            // The mode decides the hit test. Slot modes hit-test the drag center against the slot
            // rects. Drop-before-or-after modes look for a visible drop location whose center lies
            // inside the dragged frame.
            if (AutoPositionSiblingType.duringDrag == autoPositionSiblingType || AutoPositionSiblingType.onDragEnd == autoPositionSiblingType)
            {
                for (int i = 0; i < numSlots; i++)
                {
                    if (slots[i].Contains(center.X, center.Y))
                    {
                        return i;
                    }
                }
            }
            else if (AutoPositionSiblingType.duringDragDropBeforeOrAfter == autoPositionSiblingType || AutoPositionSiblingType.onDragEndDropBeforeOrAfter == autoPositionSiblingType)
            {
                if (dropLocationViews.Count > 0)
                {
                    for (int i = 0; i < dropLocationViews.Count; i++)
                    {
                        if (dropLocationViews[i].isVisible)
                        {
                            var locationView = dropLocationViews[i];
                            // TransformToVisual includes the render transform, so this is the drop
                            // location's current on-screen frame.
                            var dropLocFrame = locationView.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(locationView));
                            var viewCenter = getCenterPointOfRect(new Rect(dropLocFrame.X, dropLocFrame.Y, locationView.Width, locationView.Height));

                            if (draggingViewFrame.Contains(viewCenter))
                            {
                                if (i == 0)
                                {
                                    return 0;
                                }
                                else
                                {
                                    // Drop location i sits before slot i. Removing the dragged
                                    // view shifts every later index down by one, so a view dragged
                                    // downward lands at i - 1. For example, slot 1 dropped on drop
                                    // location 3 (between slots 2 and 3) returns 2.
                                    if (draggingChildSlotID > i)
                                    {
                                        return i;
                                    }
                                    else
                                    {
                                        return i - 1;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return SAMPositionManager.notWithinSlotIdentifier;
        }


        #region - Type and Mode Queries

        /// <summary>
        /// A horizontal line and a gridVerticalScroll row both place neighbours side by side.
        /// </summary>
        private bool viewsAreLaidOutHorizontally()
        {
            if (slotArrangementType == SlotArrangementType.horizontal
                    || slotArrangementType == SlotArrangementType.gridVerticalScroll)
            {
                return true;
            }

            return false;
        }

        private bool isOneDimensionalManagementType()
        {
            if (isAutoMutatingSubtype())
            {
                return false;
            }

            if (slotArrangementType == SlotArrangementType.horizontal
                    || slotArrangementType == SlotArrangementType.vertical)
            {
                return true;
            }

            return false;
        }

        private bool isAutoMutatingSubtype()
        {
            if (autoMutatingManagementType == AutoMutatingManagementType.autoMutatingHorizontal
                    || autoMutatingManagementType == AutoMutatingManagementType.autoMutatingVertical)
            {
                return true;
            }

            return false;
        }

        //we use this to set non-scrolling view child frames in the non-scrolling dimension
        //it is useful in both drag cases (child frames same in cross dimension), and managementType change types
        private bool childLayoutDimensionChanged()
        {
            // True when the layout axis differs from the last recalc, for example vertical changed
            // to horizontal. This decides whether drop locations must be rebuilt.
            if ((slotArrangementType == SlotArrangementType.gridVerticalScroll
                || slotArrangementType == SlotArrangementType.horizontal)
                && (lastSlotArrangementType == SlotArrangementType.gridHorizontalScroll
                || lastSlotArrangementType == SlotArrangementType.vertical))
            {
                return true;
            }
            else if ((slotArrangementType == SlotArrangementType.gridHorizontalScroll
                || slotArrangementType == SlotArrangementType.vertical)
                && (lastSlotArrangementType == SlotArrangementType.gridVerticalScroll
                || lastSlotArrangementType == SlotArrangementType.horizontal))
            {
                return true;
            }

            return false;
        }

        private Point getCenterPointOfRect(Rect rect)
        {
            return new Point(rect.X + rect.Width / 2.0, rect.Y + rect.Height / 2.0);
        }
        #endregion


        #region - Size and Position Calculation
        //NOTE: this is a hook to get the current width of the scrollview, with a default fallback in case the scrollViews width has not yet been set
        private void calcLogicalScrollViewWidth()
        {
            double scrollViewActualWidth = scrollView.ActualWidth;
            if (scrollViewActualWidth <= 0)
            {
                // An unmeasured scroll view is treated as 100 wide.
                scrollViewActualWidth = 100.0;
            }

            // When the content is taller than the viewport, the vertical scroll bar's width is
            // subtracted from the usable width.
            if (contentCanvasLogicalHeight > scrollView.ActualHeight)
            {
                scrollViewLogicalWidth = scrollViewActualWidth - System.Windows.SystemParameters.VerticalScrollBarWidth;
            }
            else
            {
                scrollViewLogicalWidth = scrollViewActualWidth;
            }
        }

        //NOTE: this is a hook to get the current width of the scrollview, with a default fallback in case the scrollViews width has not yet been set
        private double getScrollViewWidth()
        {
            // Width is NaN unless set explicitly. In that case the last computed logical width is
            // used.
            if (Double.IsNaN(scrollView.Width))
            {
                return scrollViewLogicalWidth;
            }
            return scrollView.Width;
        }



        //scrolling

        private void scrollContentViewIfChildViewObscured(Rect rectToShow)
        {
            //the scrollView has not been laid out yet, so we try again shortly
            if (scrollView.ActualHeight == 0)
            {
                // The scroll view has no height yet. The latest rect is kept, and a single
                // one-shot retry is made after showChildRetryInterval ms. If the height is still 0
                // then, the request is dropped.
                cachedAutoScrollRect = rectToShow;
                System.Timers.Timer retryTimer = new System.Timers.Timer(showChildRetryInterval) { AutoReset = false };
                retryTimer.Elapsed += performShowChildRect;
                retryTimer.Enabled = true;
                return;
            }

            // Only the vertical offset is adjusted, by the smallest amount. A rect hidden above
            // wins, so a rect taller than the viewport shows its top.
            if (rectToShow.Top < scrollView.VerticalOffset)
            {
                double hiddenAbove = scrollView.VerticalOffset - rectToShow.Top;
                scrollView.ScrollToVerticalOffset(scrollView.VerticalOffset - hiddenAbove);
                return;
            }

            if (rectToShow.Bottom > scrollView.VerticalOffset + scrollView.ActualHeight)
            {
                double hiddenBelow = rectToShow.Bottom - (scrollView.VerticalOffset + scrollView.ActualHeight);
                scrollView.ScrollToVerticalOffset(scrollView.VerticalOffset + hiddenBelow);
            }
        }

        private void performShowChildRect(System.Object source, System.Timers.ElapsedEventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Elapsed fires off the UI thread, so the retry is queued to the dispatcher.
                if (scrollView.ActualHeight == 0)
                {
                    return;
                }

                scrollContentViewIfChildViewObscured(cachedAutoScrollRect);
            }));
        }

        //used for determing which slot a dragged view is in
        protected void recalcSlots(bool repositionChildren = true)
        {
            // All the configuration and setter calls land here. Both flags turn it into a no-op,
            // so a whole batch of property changes ends in a single layout pass.
            if (isModifyingPropertiesInConfigurationMethod || isAutoMutatingSlots)
            {
                return;
            }

            if (slots.Count > 0)
            {
                //Calculate the width of the scrollView
                calcLogicalScrollViewWidth();

                //we do the following to reset the row and column locations under certain conditions
                //(valueChanged for slotSize (this also calls recalc slots after calc slotSize))
                //(side determination for slotMargin's, which are not animating)
                //(valueChange for slot gap's, which also calls recalc slots after calc'ing the gap)
                //NOTE: childLayoutDimensionChanged call is a glance at the previous assigned slot arrangement kind to help insure that the slot locations are correct
                if (slotArrangementType == SlotArrangementType.gridVerticalScroll || slotArrangementType == SlotArrangementType.gridHorizontalScroll)
                {
                    // The grid row and column locations are rebuilt before the slots, because
                    // nextSlotInGrid reads them. The greatest locations are zeroed because
                    // nextSlotInGrid only ever raises them.
                    greatestRowLocation = 0;
                    greatestColumnLocation = 0;
                    calcRowLocations();
                    calcColumnLocations();
                }

                Rect rect;

                // Loop through each slot to recalculate its location given any dragging occurences and/or margin updates
                int slotCount = slots.Count;
                
                // empty the slots array
                slots.RemoveAll(removeAllSlotsPredicateMethod);

                // The slots list has just been emptied. Each rect is built from slots[i - 1] of
                // this rebuild, so the rects must be added in index order.
                for (int i = 0; i < slotCount; i++)
                {
                    rect = rectForNewSlot(i, null);
                    slots.Add(rect);
                }

                // With repositionChildren false only the rects and drop locations change, so the
                // caller can choose which views to animate.
                if (!repositionChildren)
                {
                    recalcDropLocationViews();
                    return;
                }
                
                sizeContentCanvasForCurrentSlots();
                
                for (int i = 0; i < slotCount; i++)
                {
                    SAMDraggableGrid draggableGrid = views[i];
                    Rect frame = slots[i];
                    
                    animateChild(draggableGrid, frame, animationDurSlotRecalc);
                }
                // lastSlotArrangementType is updated only after recalcDropLocationViews, so a
                // change of layout axis rebuilds the drop locations exactly once.
                recalcDropLocationViews();
                calcDecorationViewPositioning();

                //update lastSlotArrangement type and autoSizeToContent
                lastSlotArrangementType = slotArrangementType;
                lastAutoSizeToNonDragDimensionValue = autoSizeToNonDragDimension;
            }
        }
        
        /// <summary>
        /// Places the leading decoration before the first slot and the trailing one after the last,
        /// centered on the cross axis for horizontal layouts.
        /// </summary>
        private void calcDecorationViewPositioning()
        {
            if (slots.Count == 0)
            {
                return;
            }

            //NOTE: if a child view is aligned with the first slot minus its trailing connectorMargin, you can produce
            //a connectorLine that goes negative for the first child (will be clipped if negative). You can avoid this with negative connectorMargin
            if (firstSlotLeadingDecorationView != null)
            {
                double explicitWidth;
                // A value of -1 means no explicit size, and the margin on that side is used
                // instead, for both width and height.
                if (-1 != firstSlotLeadingDecorationView.explicitWidth)
                {
                    explicitWidth = firstSlotLeadingDecorationView.explicitWidth;
                }
                else
                {
                    explicitWidth = currentLeftMargin;
                }

                double explicitHeight;
                if (-1 != firstSlotLeadingDecorationView.explicitHeight)
                {
                    explicitHeight = firstSlotLeadingDecorationView.explicitHeight;
                }
                else
                {
                    explicitHeight = currentLeftMargin;
                }

                // The decoration is added to the canvas once. Later calls only reposition it.
                if (!contentCanvas.Children.Contains(firstSlotLeadingDecorationView))
                {
                    contentCanvas.Children.Add(firstSlotLeadingDecorationView);
                }
                Canvas.SetTop(firstSlotLeadingDecorationView, 0.0);
                Canvas.SetLeft(firstSlotLeadingDecorationView, 0.0);
                
                if (viewsAreLaidOutHorizontally())
                {
                    var connectorViewTransform = new TranslateTransform();
                    connectorViewTransform.X = slots[0].Left - explicitWidth;
                    connectorViewTransform.Y = slots[0].Top + slots[0].Height / 2.0 - explicitHeight / 2.0;
                    
                    firstSlotLeadingDecorationView.RenderTransform = connectorViewTransform;
                    firstSlotLeadingDecorationView.Width = explicitWidth;
                    firstSlotLeadingDecorationView.Height = explicitHeight;
                }
                else
                {
                    var connectorViewTransform = new TranslateTransform();
                    connectorViewTransform.X = slots[0].Left;
                    connectorViewTransform.Y = slots[0].Top - explicitHeight;
                    firstSlotLeadingDecorationView.RenderTransform = connectorViewTransform;
                    firstSlotLeadingDecorationView.Width = explicitWidth;
                    firstSlotLeadingDecorationView.Height = explicitHeight;
                }
            }

            //NOTE: if a child view is aligned with the last slot minus its trailing connectorMargin, you can produce
            //a connectorLine that goes negative for the last child (will be clipped for both lines). You can avoid this with negative connectorMargin
            if (lastSlotTrailingDecorationView != null)
            {
                double explicitWidth;
                if (-1 != lastSlotTrailingDecorationView.explicitWidth)
                {
                    explicitWidth = lastSlotTrailingDecorationView.explicitWidth;
                }
                else
                {
                    explicitWidth = currentRightMargin;
                }

                double explicitHeight;
                if (-1 != lastSlotTrailingDecorationView.explicitHeight)
                {
                    explicitHeight = lastSlotTrailingDecorationView.explicitHeight;
                }
                else
                {
                    explicitHeight = currentRightMargin;
                }

                if (!contentCanvas.Children.Contains(lastSlotTrailingDecorationView))
                {
                    contentCanvas.Children.Add(lastSlotTrailingDecorationView);
                }
                Canvas.SetTop(lastSlotTrailingDecorationView, 0.0);
                Canvas.SetLeft(lastSlotTrailingDecorationView, 0.0);
                
                if (viewsAreLaidOutHorizontally())
                {
                    var connectorViewTransform = new TranslateTransform();
                    connectorViewTransform.X = slots[slots.Count - 1].Right;
                    connectorViewTransform.Y = slots[slots.Count - 1].Top + slots[slots.Count - 1].Height / 2.0 - explicitHeight / 2.0;
                    lastSlotTrailingDecorationView.RenderTransform = connectorViewTransform;
                    lastSlotTrailingDecorationView.Width = explicitWidth;
                    lastSlotTrailingDecorationView.Height = explicitHeight;
                }
                else
                {
                    var connectorViewTransform = new TranslateTransform();
                    connectorViewTransform.X = slots[slots.Count - 1].Left;
                    connectorViewTransform.Y = slots[slots.Count - 1].Bottom;
                    lastSlotTrailingDecorationView.RenderTransform = connectorViewTransform;
                    lastSlotTrailingDecorationView.Width = slots[slots.Count - 1].Width;
                    lastSlotTrailingDecorationView.Height = explicitHeight;
                }
            }
        }

        private void animateChild(SAMDraggableGrid draggableGrid, Rect frame, TimeSpan duration)
        {
            // While animations are disabled, and while a child is being added, the view jumps
            // straight to its frame.
            if (disableAnimations || childIsBeingAdded)
            {
                var viewTransform = new TranslateTransform();
                viewTransform.X = frame.X;
                viewTransform.Y = frame.Y;
                draggableGrid.RenderTransform = viewTransform;
                //release any size animation still holding its end value, so the direct assignments below take effect
                draggableGrid.BeginAnimation(Control.WidthProperty, null);
                draggableGrid.BeginAnimation(Control.HeightProperty, null);
                draggableGrid.Width = frame.Width;
                draggableGrid.Height = frame.Height;

                return;
            }

            // The animation starts from the view's current on-screen frame, so an interrupted
            // animation continues from wherever the view is.
            var currentFrame = draggableGrid.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(draggableGrid));
            var viewTransf = new TranslateTransform();
            
            DoubleAnimation xAnimation = new DoubleAnimation(currentFrame.Left, frame.Left, duration);
            DoubleAnimation yAnimation = new DoubleAnimation(currentFrame.Top, frame.Top, duration);
            draggableGrid.RenderTransform = viewTransf;
            
            // Both axis animations report completion, so animateChild_animationCompleted, and with
            // it didAnimateChild, runs twice for each animated move.
            xAnimation.Completed += (s, e) => animateChild_animationCompleted(draggableGrid);
            viewTransf.BeginAnimation(TranslateTransform.XProperty, xAnimation);
            yAnimation.Completed += (s, e) => animateChild_animationCompleted(draggableGrid);
            viewTransf.BeginAnimation(TranslateTransform.YProperty, yAnimation);
           
            DoubleAnimation widthAnimation = new DoubleAnimation();
            widthAnimation.From = draggableGrid.ActualWidth;
            widthAnimation.To = frame.Width;
            widthAnimation.Duration = duration;

            DoubleAnimation heightAnimation = new DoubleAnimation();
            heightAnimation.From = draggableGrid.ActualHeight;
            heightAnimation.To = frame.Height;
            heightAnimation.Duration = duration;

            draggableGrid.BeginAnimation(Control.WidthProperty, widthAnimation);
            draggableGrid.BeginAnimation(Control.HeightProperty, heightAnimation);
        }

        private void animateChild_animationCompleted(SAMDraggableGrid draggableGrid)
        {
            //NOTE: this is a hook back to the subclasses, for selection transmission and bin min/max switching
            for (int i = 0; i < childSlotIDsChangingSize.Count; i++)
            {
                // Only the first matching entry is removed, so the second completion of the same
                // move finds nothing left to notify.
                if (childSlotIDsChangingSize[i] == draggableGrid.slotID)
                {
                    childSlotIDsChangingSize.RemoveAt(i);
                    if (draggableGrid.isMaximized)
                    {
                        didMaximizeChild(draggableGrid.slotID);
                    }
                    else
                    {
                        didMinimizeChild(draggableGrid.slotID);
                    }
                    break;
                }
            }

            //NOTE: this is a hook back to the subclasses, for the the selectiongroup final animation
            if (nonContiguousEditSelectionGroupIsCollapsing)
            {
                // When the last collapsing member finishes animating, the group is scrolled into
                // view and the group drag begins. Until then, childWithSlotIDMoved and
                // startAutoScrollTimer ignore input.
                for (int i = 0; i < collapsingEditSelectionGroupIDs.Count; i++)
                {
                    if(collapsingEditSelectionGroupIDs[i] == draggableGrid.slotID)
                    {
                        collapsingEditSelectionGroupIDs.RemoveAt(i);
                        if (collapsingEditSelectionGroupIDs.Count == 0)
                        {
                            scrollSelectionGroupIntoView();
                            nonContiguousEditSelectionGroupIsCollapsing = false;
                            groupEditIsInProcess = true;
                        }
                    }
                }
            }
            didAnimateChild(draggableGrid.slotID);
        }
        
        public virtual void didAnimateChild(int childID) { }
        
        private void drawConnectorLine()
        {

            // No line is drawn without slots or with ConnectorLineType.none.
            if (slots.Count == 0 || ConnectorLineType.none == connectorLineType)
            {
                return;
            }
            
            // One geometry is reused and its figures replaced on each draw, so the existing path
            // updates without being re-added.
            if (connectorLinePathGeometry == null)
            {
                connectorLinePathGeometry = new PathGeometry();
            }
            else
            {
                connectorLinePathGeometry.Figures.Clear();
            }
            
            if (ConnectorLineType.connectThroughCenter == connectorLineType)
            {
                Rect firstSlotFrame = slots[0];
                Rect lastSlotFrame = slots[slots.Count - 1];

                if (slotArrangementType == SlotArrangementType.horizontal)
                {
                    PathFigure pathFigure = new PathFigure();
                    pathFigure.StartPoint = new Point(currentLeftMargin / 2.0, firstSlotFrame.Y + firstSlotFrame.Height / 2.0);
                    Point nextPoint = new Point(lastSlotFrame.X + lastSlotFrame.Width + currentRightMargin / 2.0, pathFigure.StartPoint.Y);
                    pathFigure.Segments.Add(new LineSegment(nextPoint, true));
                    connectorLinePathGeometry.Figures.Add(pathFigure);
                }
                else if (slotArrangementType == SlotArrangementType.vertical)
                {
                    PathFigure pathFigure = new PathFigure();
                    pathFigure.StartPoint = new Point(firstSlotFrame.X + firstSlotFrame.Width / 2.0, currentTopMargin / 2.0);
                    Point nextPoint = new Point(pathFigure.StartPoint.X, lastSlotFrame.Y + lastSlotFrame.Height + currentBottomMargin / 2.0);
                    pathFigure.Segments.Add(new LineSegment(nextPoint, true));
                    connectorLinePathGeometry.Figures.Add(pathFigure);
                }
                else if (slotArrangementType == SlotArrangementType.gridHorizontalScroll)
                {
                    System.Console.WriteLine("SAMPositionManager.drawConnectorLine: SlotArrangementType.gridHorizontalScroll is not yet supported. Line will not be drawn.");
                    return;
                }
                else if (slotArrangementType == SlotArrangementType.gridVerticalScroll)
                {
                    PathFigure pathFigure = new PathFigure();
                    pathFigure.StartPoint = new Point(currentLeftMargin / 2.0, firstSlotFrame.Y + firstSlotFrame.Height / 2.0);
                    
                    //need to consider the case of the margin being zero
                    Point nextPoint = new Point(lastSlotFrame.X + lastSlotFrame.Width + currentRightMargin / 2.0, pathFigure.StartPoint.Y);
                    nextPoint = new Point(pathFigure.StartPoint.X + 1.0, pathFigure.StartPoint.Y);
                    pathFigure.Segments.Add(new LineSegment(nextPoint, true));

                    bool lineDrawingIsComplete = false;
                    int nextIndex = 0;
                    while (!lineDrawingIsComplete)
                    {
                        (Rect frame, int slotID) nextViewInfo = firstSlotInNextRowForSlotID(nextIndex);
                        // Rect.Empty from firstSlotInNextRowForSlotID ends the line at the last
                        // row.
                        if (nextViewInfo.frame != Rect.Empty)
                        {
                            double radiusToUse;
                            if (-1 != radius)
                            {
                                radiusToUse = radius;
                            }
                            else
                            {
                                // Without an explicit radius, the turns use a sixth of the left
                                // margin.
                                radiusToUse = currentLeftMargin / 6.0;
                            }

                            nextIndex = nextViewInfo.slotID;

                            //first draw the line to just before the right margin at the current height
                            nextPoint.X = columnLocations[columnLocations.Count - 1] + currentSlotWidth + (currentRightMargin / 2.0 - radiusToUse);
                            pathFigure.Segments.Add(new LineSegment(nextPoint, true));

                            //first bezier point
                            nextPoint = SAMBezierUtils.addRightDownArcToPath(pathFigure, radiusToUse, nextPoint);

                            nextPoint.Y = firstSlotFrame.Y + firstSlotFrame.Height + (currentGapBetweenSlotsY / 2.0 - radiusToUse);
                            pathFigure.Segments.Add(new LineSegment(nextPoint, true));

                            //second bezier point
                            nextPoint = SAMBezierUtils.addDownLeftArcToPath(pathFigure, radiusToUse, nextPoint);

                            nextPoint.X = currentLeftMargin / 2.0 + radiusToUse;
                            pathFigure.Segments.Add(new LineSegment(nextPoint, true));

                            //third bezier point
                            nextPoint = SAMBezierUtils.addLeftDownArcToPath(pathFigure, radiusToUse, nextPoint);

                            nextPoint.Y = nextViewInfo.frame.Y + (currentSlotHeight / 2.0 - radiusToUse);
                            pathFigure.Segments.Add(new LineSegment(nextPoint, true));

                            //fourth bezier point
                            nextPoint = SAMBezierUtils.addDownRightArcToPath(pathFigure, radiusToUse, nextPoint);

                            //reset the point
                            firstSlotFrame = nextViewInfo.frame;
                        }
                        else
                        {
                            lineDrawingIsComplete = true;
                        }
                    }

                    //now go to nextPoint.X + currentRightMargin / 2.0 for count -1 slot, and then .Y + (viewHeight / 2.0)
                    nextPoint.X = lastSlotFrame.X + lastSlotFrame.Width + currentRightMargin / 2.0;
                    pathFigure.Segments.Add(new LineSegment(nextPoint, true));

                    connectorLinePathGeometry.Figures.Add(pathFigure);
                }
            }
            else
            {
                System.Console.WriteLine("SAMPositionManager.drawConnectorLine: only ConnectorLineType.connectThroughCenter is currently supported. Line will not be drawn");
            }

            //create or update the path
            var addToCanvas = false;
            // The stroke color and thickness are read only when the path is first created.
            if (connectorLinePath == null)
            {
                connectorLinePath = new System.Windows.Shapes.Path();
                connectorLinePath.Data = connectorLinePathGeometry;
                connectorLinePath.Stroke = connectorGraphicLineColor;
                connectorLinePath.StrokeThickness = currentConnectorGraphicLineWidth;
                addToCanvas = true;
            }

            if (addToCanvas)
            {
                contentCanvas.Children.Add(connectorLinePath);
            }
        }
        
        
        #region - Mouse User Action
        
        //NOTE: this method determines the scroll direction for a child being actively dragged based on whether the entire selection group is going to be scrolled
        private void calcEdgeDragAutoScrollProperties(DragDirectionX xDragDirection, DragDirectionY yDragDirection)
        {
            // A drag against the current scroll direction stops auto-scroll rather than reversing
            // it. A new direction starts only once the targeted view's edge reaches the visible
            // edge.
            if (DragDirectionY.down == yDragDirection)
            {
                if (DragDirectionY.up == autoScrollingYDirection)
                {
                    autoScrollingYDirection = DragDirectionY.none;
                }
                else if(autoScrollingYDirection != DragDirectionY.down)
                {
                    if (autoScrollCanActivateForEditTargetBottom())
                    {
                        autoScrollingYDirection = DragDirectionY.down;
                    }
                }
            }
            else if (DragDirectionY.up == yDragDirection)
            {
                if (DragDirectionY.down == autoScrollingYDirection)
                {
                    autoScrollingYDirection = DragDirectionY.none;
                }
                else if(DragDirectionY.up != autoScrollingYDirection)
                {
                    if (autoScrollCanActivateForEditTargetTop())
                    {
                        autoScrollingYDirection = DragDirectionY.up;
                    }
                }
            }

            if (DragDirectionX.left == xDragDirection)
            {
                if (DragDirectionX.right == autoScrollingXDirection)
                {
                    autoScrollingXDirection = DragDirectionX.none;
                }
                else if(DragDirectionX.left != autoScrollingXDirection)
                {
                    if (autoScrollCanActivateForEditTargetLeft())
                    {
                        autoScrollingXDirection = DragDirectionX.left;
                    }
                }
            }
            else if(DragDirectionX.right == xDragDirection)
            {
                if (DragDirectionX.left == autoScrollingXDirection)
                {
                    autoScrollingXDirection = DragDirectionX.none;
                }
                else if(autoScrollingXDirection != DragDirectionX.right)
                {
                    if (autoScrollCanActivateForEditTargetRight())
                    {
                        autoScrollingXDirection = DragDirectionX.right;
                    }
                }
            }
        }

        private bool autoScrollCanActivateForEditTargetBottom()
        {
            SAMDraggableGrid editTargetedView;
            if (groupEditIsInProcess)
            {
                // A group uses its last member for the bottom and right edges and its first member
                // for the top and left edges.
                editTargetedView = views[editSelectedSlotIDs[editSelectedSlotIDs.Count - 1]];
            }
            else
            {
                editTargetedView = views[editTargetedSlotID];
            }
            
            var viewFrame = editTargetedView.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(editTargetedView));
            double viewBottom = viewFrame.Top + editTargetedView.Height;

            var contentCanvasBottomEdgeData = this.contentCanvasBottomEdgeData();
            if (!contentCanvasBottomEdgeData.Item1 && viewBottom >= contentCanvasBottomEdgeData.Item2)
            {
                return true;
            }
            return false;
        }

        private bool autoScrollCanActivateForEditTargetTop()
        {
            SAMDraggableGrid editTargetedView;
            if (groupEditIsInProcess)
            {
                editTargetedView = views[editSelectedSlotIDs[0]];
            }
            else
            {
                editTargetedView = views[editTargetedSlotID];
            }
            
            var viewFrame = editTargetedView.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(editTargetedView));
            double viewTop = viewFrame.Top;

            var contentCanvasTopEdgeData = this.contentCanvasTopEdgeData();
            if (!contentCanvasTopEdgeData.Item1 && viewTop <= contentCanvasTopEdgeData.Item2)
            {
                return true;
            }
            return false;
        }

        private bool autoScrollCanActivateForEditTargetLeft()
        {
            SAMDraggableGrid editTargetedView;
            if (groupEditIsInProcess)
            {
                editTargetedView = views[editSelectedSlotIDs[0]];
            }
            else
            {
                editTargetedView = views[editTargetedSlotID];
            }
            
            var viewFrame = editTargetedView.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(editTargetedView));
            double viewLeft = viewFrame.Left;

            var contentCanvasLeftEdgeData = this.contentCanvasLeftEdgeData();
            if (!contentCanvasLeftEdgeData.Item1 && viewLeft <= contentCanvasLeftEdgeData.Item2)
            {
                return true;
            }
            return false;
        }

        private bool autoScrollCanActivateForEditTargetRight()
        {
            SAMDraggableGrid editTargetedView;
            if (groupEditIsInProcess)
            {
                editTargetedView = views[editSelectedSlotIDs[editSelectedSlotIDs.Count - 1]];
            }
            else
            {
                editTargetedView = views[editTargetedSlotID];
            }
            
            var viewFrame = editTargetedView.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(editTargetedView));
            double viewRight = viewFrame.Right;

            var contentCanvasRightEdgeData = this.contentCanvasRightEdgeData();
            if (!contentCanvasRightEdgeData.Item1 && viewRight >= contentCanvasRightEdgeData.Item2)
            {
                return true;
            }
            return false;
        }
        
        //the first tuple member is: at scroll limit
        //the second tuple member is: the edge of the contentCanvas we are computing the data for, with respect to the scrollView
        private (bool, double) contentCanvasBottomEdgeData()
        {
            double contentCanvasBottomEdgeRelativeToScrollView = scrollView.VerticalOffset + scrollView.ActualHeight;
            // The limit tests use exact equality, so the content must end exactly at the viewport
            // edge for scrolling to count as finished.
            return (contentCanvas.Height == contentCanvasBottomEdgeRelativeToScrollView, contentCanvasBottomEdgeRelativeToScrollView);
        }
        private (bool, double) contentCanvasTopEdgeData()
        {
            double contentCanvasTopEdgeRelativeToScrollView = scrollView.VerticalOffset;
            return (scrollView.VerticalOffset == 0, contentCanvasTopEdgeRelativeToScrollView);
        }
        private (bool, double) contentCanvasLeftEdgeData()
        {
            double contentCanvasLeftEdgeRelativeToScrollView = scrollView.HorizontalOffset;
            return (scrollView.HorizontalOffset == 0, contentCanvasLeftEdgeRelativeToScrollView);
        }
        private (bool, double) contentCanvasRightEdgeData()
        {
            double contentCanvasRightEdgeRelativeToScrollView = scrollView.HorizontalOffset + scrollView.ActualWidth;
            return (contentCanvas.Width == contentCanvasRightEdgeRelativeToScrollView, contentCanvasRightEdgeRelativeToScrollView);
        }

        
        //NOTE: these methods are automatically triggerd from moveUser when dragging near the edge of the contentCanvas
        //to scroll the content in the right direction
        private void startAutoScrollTimer()
        {
            // The timer is created once and reused. With AutoReset it fires every
            // autoScrollRefireInterval ms (25) until stopAutoScrollTimer disables it.
            if (nonContiguousEditSelectionGroupIsCollapsing)
            {
                return;
            }

            edgeDragAutoScrollIsActive = true;

            if (autoScrollTimer == null)
            {
                autoScrollTimer = new System.Timers.Timer(autoScrollRefireInterval);
                autoScrollTimer.AutoReset = true;
                autoScrollTimer.Elapsed += performEdgeDragAutoScroll;
            }
            autoScrollTimer.Enabled = true;
        }

        private void stopAutoScrollTimer()
        {
            edgeDragAutoScrollIsActive = false;

            if (autoScrollTimer != null)
            {
                autoScrollTimer.Enabled = false;
            }
        }

        //NOTE: this is a hook for the auto scroll timer to rezero and move the view being dragged in the direction it is currently hovering to the edge of
        private void performEdgeDragAutoScroll(System.Object source, System.Timers.ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread, so all view work is queued to the dispatcher.
            if (!edgeDragAutoScrollIsActive)
            {
                return;
            }

            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                Point zeroDeltaPoint = new Point(0, 0);

                if (DragDirectionX.left == autoScrollingXDirection)
                {
                    var xData = contentCanvasLeftEdgeData();
                    if (xData.Item1)
                    {
                        // At a scroll limit the direction is reset, and later ticks fall back to
                        // lastMouseDelta for that axis.
                        autoScrollingXDirection = DragDirectionX.none;
                    }
                    else
                    {
                        zeroDeltaPoint.X = -1 * artificialMoveDelta;
                    }
                }
                else if(DragDirectionX.right == autoScrollingXDirection)
                {
                    var xData = contentCanvasRightEdgeData();
                    if (xData.Item1)
                    {
                        autoScrollingXDirection = DragDirectionX.none;
                    }
                    else
                    {
                        zeroDeltaPoint.X = artificialMoveDelta;
                    }
                }
                else
                {
                    zeroDeltaPoint.X = lastMouseDelta.X;
                }

                if (DragDirectionY.up == autoScrollingYDirection)
                {
                    var yData = contentCanvasTopEdgeData();
                    if (yData.Item1)
                    {
                        autoScrollingYDirection = DragDirectionY.none;
                    }
                    else
                    {
                        zeroDeltaPoint.Y = -1 * artificialMoveDelta;
                    }
                }
                else if(DragDirectionY.down == autoScrollingYDirection)
                {
                    var yData = contentCanvasBottomEdgeData();
                    if (yData.Item1)
                    {
                        autoScrollingYDirection = DragDirectionY.none;
                    }
                    else
                    {
                        zeroDeltaPoint.Y = artificialMoveDelta;
                    }
                }
                else
                {
                    zeroDeltaPoint.Y = lastMouseDelta.Y;
                }
                
                // A real mouse delta is replayed only once. Later ticks move the view by
                // artificialMoveDelta alone.
                lastMouseDelta = new Point(0, 0);
                
                if (groupEditIsInProcess)
                {
                    processEditSelectionGroupMoveRequestWithDragDelta(zeroDeltaPoint);
                    return;
                }
                processMoveRequestForChild(views[editTargetedSlotID], editTargetedSlotID, zeroDeltaPoint);
            }));
        }
        #endregion

        #region - Drop Location Methods
        private void updateDropLocationViewVisibilityStatesForSlotID(int slotID)
        {
            if (dropLocationViews.Count > 0)
            {
                // The returned flags line up with dropLocationViews by index: flag i shows or
                // hides drop location i.
                List<bool> viewStates = reorderManagementInterface.dropLocationViewStatesForPropertySet(views[slotID].propertyDict, slotID);
                if (viewStates != null)
                {
                    for (int i = 0; i < viewStates.Count; i++)
                    {
                        if (viewStates[i])
                        {
                            dropLocationViews[i].show(true);
                        }
                        else
                        {
                            dropLocationViews[i].hide(true);
                        }
                    }
                }
            }
            else if (AutoPositionSiblingType.duringDragDropBeforeOrAfter == autoPositionSiblingType || AutoPositionSiblingType.onDragEndDropBeforeOrAfter == autoPositionSiblingType)
            {
                System.Console.WriteLine("!!!SAMPositionManager.updateDropLocationViewVisibilityStatesForSlotID: this.dropLocationViews and child propertyDicts should not be nil when AutoPositionSiblingType is set to DuringDragDropBeforeOrAfter or OnDragEndDropBeforeOrAfter!!!");
            }

            if (slots.Count > 1)
            {
                bringChildToFrontWithSlotID(slotID);
            }
        }
        #endregion

        #region - Drag Management
        private void setDragBoundariesForDraggingChildWithSlotID(int slotID)
        {
            if (!childSlotIDIsValid(slotID))
            {
                return;
            }

            if (reorderManagementInterface != null)
            {
                //then we need negative or positive space boundaries to guide the drag event
                if (reorderManagementInterface.dropLocationsDefineDragBoundariesForChildWithPropertyDict(views[slotID].propertyDict))
                {
                    if (dropLocationViews.Count > 0)
                    {
                        //find the nearest visible dropLocation behind this child
                        bool foundBehind = false;
                        bool foundAhead = false;
                        // Each scan starts from the outermost drop location and stops at the first
                        // visible one, so the boundary is set by the outermost visible drop
                        // location on each side.
                        if (slotID > 0)
                        {
                            for (int i = 0; i < slotID; i++)
                            {
                                if (dropLocationViews[i].isVisible)
                                {
                                    var dropLocationFrame = dropLocationViews[i].TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(dropLocationViews[i]));

                                    foundBehind = true;
                                    if (scrollsHorizontally())
                                    {
                                        // For example, a drop location at X 100 with width 20
                                        // gives a starting boundary of 100 - (10 - 1) = 91. A
                                        // trailing one at X 100 gives an ending boundary of 100 +
                                        // 10 + 1 = 111.
                                        startingDragBoundary = dropLocationFrame.X - (dropLocationViews[i].Width / 2.0 - 1.0); //1.0 offset so that the boundaries are defined before the dropView disappears
                                    }
                                    else
                                    {
                                        startingDragBoundary = dropLocationFrame.Y - (dropLocationViews[i].Height / 2.0 - 1.0); //1.0 offset so that the boundaries are defined before the dropView disappears
                                    }

                                    break;
                                }
                            }
                        }

                        if (slotID < slots.Count - 1)
                        {
                            for (int i = slots.Count; i > slotID; i--)
                            {
                                if (dropLocationViews[i].isVisible)
                                {
                                    var dropLocationFrame = dropLocationViews[i].TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(dropLocationViews[i]));

                                    foundAhead = true;
                                    if (scrollsHorizontally())
                                    {
                                        endingDragBoundary = dropLocationFrame.X + dropLocationViews[i].Width / 2.0 + 1.0; //1.0 offset so that the boundaries are defined before the dropView disappears
                                    }
                                    else
                                    {
                                        endingDragBoundary = dropLocationFrame.Y + dropLocationViews[i].Height / 2.0 + 1.0; //1.0 offset so that the boundaries are defined before the dropView disappears
                                    }

                                    break;
                                }
                            }
                        }

                        // With no visible drop location on a side, the boundary is the child's own
                        // slot edge, so it cannot be dragged that way.
                        if (!foundBehind)
                        {
                            if (scrollsHorizontally())
                            {
                                startingDragBoundary = slots[slotID].X;
                            }
                            else
                            {
                                startingDragBoundary = slots[slotID].Y;
                            }
                        }

                        if (!foundAhead)
                        {
                            if (scrollsHorizontally())
                            {
                                endingDragBoundary = slots[slotID].X + slots[slotID].Width;
                            }
                            else
                            {
                                endingDragBoundary = slots[slotID].Y + slots[slotID].Height;
                            }
                        }

                        return;
                    }
                }
                else
                {
                    //if we have AutoPositionSiblingType.onDragEnd or AutoPositionSiblingType.duringDrag, and this grid doesn't need boundaries, we can reset the boundaries and return
                    if (slotArrangementType == SlotArrangementType.horizontal || slotArrangementType == SlotArrangementType.vertical)
                    {
                        // A value of -1 marks a boundary as unset. processMoveRequestForChild then
                        // moves the view freely.
                        startingDragBoundary = -1;
                        endingDragBoundary = -1;
                        return;
                    }

                    //NOTE: this case should not get executed once all are configured to define their boundaries only when they need them, because the above, with the else if, should catch all
                    if (scrollsHorizontally())
                    {
                        startingDragBoundary = currentLeftMargin;
                        endingDragBoundary = contentCanvas.ActualWidth - currentRightMargin;
                    }
                    else
                    {
                        startingDragBoundary = currentTopMargin;
                        endingDragBoundary = contentCanvas.ActualHeight - currentBottomMargin;
                    }
                }
            }
            else
            {
                //NOTE: this case should not get executed once all are configured to define their boundaries only when they need them, because the above, with the else if, should catch all
                if (scrollsHorizontally())
                {
                    startingDragBoundary = currentLeftMargin;
                    endingDragBoundary = contentCanvas.ActualWidth - currentRightMargin;
                }
                else
                {
                    startingDragBoundary = currentTopMargin;
                    endingDragBoundary = contentCanvas.ActualHeight - currentBottomMargin;
                }
            }
        }

        //creates a snapshot of data for the undo manager
        public EditStartRequestResult startEditingForChildWithPropertyDict(Dictionary<string, string> propertyDict, int slotID)
        {
            EditStartRequestResult eitherOrResult;
            // Edit and select are granted separately by the reorder interface. Only a granted edit
            // sets edit mode and the target and hides the cursor. Without a reorder interface only
            // selection is granted.
            if(isInEditMode || !childSlotIDIsValid(slotID))
            {
                eitherOrResult = EditStartRequestResult.editAndSelectDenied;
            }
            else if(reorderManagementInterface != null)
            {
                bool canEdit = reorderManagementInterface.positionCanBeEditedForChildWithPropertyDict(propertyDict, slotID);
                bool canSelect = reorderManagementInterface.canSelectChildWithPropertyDict(propertyDict, slotID);
                
                if (canEdit && canSelect)
                {
                    eitherOrResult = EditStartRequestResult.selectAndEditStartGranted;
                    isInEditMode = true;
                    editTargetedSlotID = slotID;

                    hideCursor();
                }
                else if (canEdit)
                {
                    eitherOrResult = EditStartRequestResult.editStartGranted;
                    isInEditMode = true;
                    editTargetedSlotID = slotID;

                    hideCursor();
                }
                else if (canSelect)
                {
                    eitherOrResult = EditStartRequestResult.selectGranted;
                }
                else
                {
                    eitherOrResult = EditStartRequestResult.editAndSelectDenied;
                }
            }
            else
            {
                eitherOrResult = EditStartRequestResult.selectGranted;
            }
            return eitherOrResult;
        }

        //NOTE: dragDirection is not currently being used for anything. Originally it was to be used with a timer for auto page scrolling. Currently the SAMListView controller handles this automatically
        //NOTE: included in the guard statement - (nonContiguousEditSelectionGroupIsCollapsing) : because we have no drag in the duration
        public void childWithSlotIDMoved(int slotID, Point distanceDragged, DragDirectionX dragDirectionX, DragDirectionY dragDirectionY)
        {
            //we are being cancelled, so we cancel and return
            if (cancelEditingOnNextEvent)
            {
                // The cancel flag is used up by the first move event after it is set. The edit is
                // abandoned with the target set to notWithinSlotIdentifier (-2) and the cursor
                // restored.
                cancelEditingOnNextEvent = false;
                if (editTargetedSlotID >= 0)
                {
                    views[editTargetedSlotID].cancelInteraction();
                    views[editTargetedSlotID].ReleaseMouseCapture();
                }
                editTargetedSlotID = SAMPositionManager.notWithinSlotIdentifier;
                isInEditMode = false;
                showCursor();
                stopAutoScrollTimer();
                return;
            }

            if (nonContiguousEditSelectionGroupIsCollapsing)
            {
                return;
            }
            
            if (!childSlotIDIsValid(slotID))
            {
                System.Console.WriteLine("!!!Invalid child index passed to SAMPositionManager.childWithSlotIDMoved!!!");
                return;
            }

            //edge scroll requests. distanceDragged will be translated by the timer event when called back, if the view is hovering close to a scrollView edge
            if ((!disableAutoScroll && editSelectedSlotIDs.Count <= 1) || groupEditIsInProcess)
            {
                calcEdgeDragAutoScrollProperties(dragDirectionX, dragDirectionY);

                if (autoScrollingXDirection != DragDirectionX.none || autoScrollingYDirection != DragDirectionY.none)
                {
                    if (!edgeDragAutoScrollIsActive)
                    {
                        lastMouseDelta = distanceDragged;
                        startAutoScrollTimer();
                        return;
                    }
                }
                else if (edgeDragAutoScrollIsActive)
                {
                    stopAutoScrollTimer();
                    return;
                }
            }

            //we set this true when the user moves the view using a regular mouse drag
            if(editSelectedSlotIDs.Count > 1 && selectionGroupIsContiguous && !groupEditIsInProcess)
            {
                // A contiguous multi-selection switches to group dragging on its first move.
                groupEditIsInProcess = true;
            }
            
            if (groupEditIsInProcess)
            {
                processEditSelectionGroupMoveRequestWithDragDelta(distanceDragged);
                return;
            }

            processMoveRequestForChild(views[slotID], slotID, distanceDragged);
        }


        //called to do final management of bin and parent collection after edit is safely complete
        public virtual void endEditingOnChildWithSlotID(int slotID)
        {
            // Only the view that started the edit can end it, and only once. Later calls do
            // nothing.
            if (!isInEditMode || slotID != editTargetedSlotID)
            {
                return;
            }

            isInEditMode = false;
            showCursor();
            
            if (!disableAutoScroll || groupEditIsInProcess)
            {
                stopAutoScrollTimer();
            }

            //Handle Maximization
            if (autoGrowSelectedSlot && isOneDimensionalManagementType())
            {
                // The auto-grow toggle is applied only to a view that was clicked without being
                // moved. editTargetedSlotChangedPosition is set by processMoveRequestForChild when
                // a reorder happens.
                SAMDraggableGrid slotView = views[slotID];

                //we avoid minimizing the edited view again if it has been dragged, as the drag process ends with it being minimized
                if (!editTargetedSlotChangedPosition)
                {
                    //we want to make this view active, because we need to know not to swap it back again in the swap delegate method
                    if (slotView.isMaximized)
                    {
                        minimizeChildWithSlotID((slotView.slotID));
                    }
                    else
                    {
                        maximizeChildWithSlotID((slotView.slotID));
                    }

                    for (int i = 0; i < views.Count; i++)
                    {
                        if (views[i].slotID != slotView.slotID)
                        {
                            if (views[i].isMaximized)
                            {
                                //we set minimized before minimizing so that the bin is not swapped back, for simplicity's sake
                                minimizeChildWithSlotID(i);
                                views[i].isMaximized = false;
                            }
                        }
                    }
                }
            }

            // This is reset for the next edit whether or not auto-grow ran.
            editTargetedSlotChangedPosition = false;
            
            if (!groupEditIsInProcess)
            {
                SAMDraggableGrid view = views[slotID];
                Rect originalFrame = slots[slotID];

                //smooth animation to set the view back onto its position and scale correctly, even if it was swapped
                animateChild(view, originalFrame, animationDurViewPositionOnDragEnd);

                scrollContentViewIfChildViewObscured(originalFrame);
            }
            else
            {
                foreach (int index in editSelectedSlotIDs)
                {
                    //smooth animation to set the view back onto its position and scale correctly, even if it was swapped
                    animateChild(views[index], slots[index], animationDurViewPositionOnDragEnd);
                }
            }

            //turn off the drop location hints
            if (dropLocationViews.Count > 0)
            {
                foreach(SAMDropLocationGrid dropLocationView in dropLocationViews)
                {
                    dropLocationView.hide(true);
                }
            }

            //send the externally accessible callback
            //NOTE: the delegate will use the active and edit states to asynchronously transmit data.
            //We set the active state for the active selection before setting the edit state for the final
            //edit choice to ensure proper ordering of those calls.
            
            if (groupEditIsInProcess)
            {
                // A group reorder is reported only if some member's slot differs from the
                // pre-reorder snapshot. A contiguous group then re-snapshots, so the next drag
                // compares against its new position.
                if (groupSelectionChangedSlots())
                {
                    //we pass propertyDicts so that the selection array can be re-ordered by the binLayout after this message comes back to on the completed edit step
                    List<(int, Dictionary<string, string>)> selectionGroupData = getSelectionGroupData();

                    if (selectionGroupData != null)
                    {
                        foreach (var editSelectedSlotID in editSelectedSlotIDs)
                        {
                            animateChild(views[editSelectedSlotID], slots[editSelectedSlotID], animationDurViewPositionOnDragEnd);
                        }
                        
                        //NOTE: here we pass the activeSlotID as the also edited slotID (both update their state) for simplicity's sake
                        reorderManagementInterface?.childSelectionGroupMoved(preReorderEditSelectionData, selectionGroupData, preReorderActiveItemSlotID, SlotEditState.completed);
                        if (selectionGroupIsContiguous)
                        {
                            cachePreReorderSelectionGroupData();
                        }
                    }
                }
                groupEditIsInProcess = false;
            }
            else if (slotIDAtEditStart != slotID)
            {
                // A single item is reported only if its slot differs from slotIDAtEditStart, which
                // setChildSelectionState records.
                int activeSlotIDToTransmit = -1;
                int preReorderActiveItemSlotIDToTransmit = -1;

                if (preReorderActiveItemSlotID >= 0)
                {
                    activeSlotIDToTransmit = preReorderActiveItemSlotID;
                }
                
                if (preReorderEditSelectionData.Count == 1)
                {
                    preReorderActiveItemSlotIDToTransmit = preReorderEditSelectionData[0].Item1;
                }

                reorderManagementInterface?.childWithPropertyDict(views[slotID].propertyDict, slotIDAtEditStart, slotID, activeSlotIDToTransmit, preReorderActiveItemSlotIDToTransmit, SlotEditState.completed);
            }
            // Leaving notWithinSlotIdentifier here means a later endEditing without a new
            // selection reports a change.
            slotIDAtEditStart = SAMPositionManager.notWithinSlotIdentifier;
        }
        #endregion

        #region - Z-Order Management
        public void bringChildToFrontWithSlotID(int slotID)
        {
            if (childSlotIDIsValid(slotID))
            {
                views[slotID].bringToFront();
            }
        }
        #endregion


        #region - Child Size Management

        //Users can minimize and maximize child views that are placed in non-scrolling dimensions. This works in SAMListStates
        private void sizeIsChangingForChildWithSlotID(int slotID)
        {
            if (!childSlotIDsChangingSize.Contains(slotID))
            {
                childSlotIDsChangingSize.Add(slotID);
            }
        }

        #endregion


        #region - Edit and Selection Management

        //This sets a selection state on a view
        //It handles updates to the active or editSelection indexes that support multiple selection, deselecting all, and minimz/maxing the active selection
        public void setChildSelectionState(SelectionState selectionState, int slotID, bool createSelectionRange, bool transmitSelection, bool notifyOfConfigurationChange)
        {
            if (!childSlotIDIsValid(slotID))
            {
                System.Console.WriteLine("!!!Invalid child index passed to SAMPositionManager.setChildSelectionState!!!");
                return;
            }

            // Handle Range or Multi-Selection Creation
            if (createSelectionRange)
            {
                bool canCreateSelectionRange = true;
                int startingSelectionIndex = -1;
                int endingSelectionIndex = -1;

                // A range extends from the existing selection to the clicked slot. With several
                // selected, a click inside the group keeps the larger part. For example, [2..8]
                // clicked at 3 becomes 3..8, and clicked at 7 becomes 2..7.
                if (editSelectedSlotIDs.Count == 1)
                {
                    if (editSelectedSlotIDs[0] < slotID)
                    {
                        startingSelectionIndex = editSelectedSlotIDs[0];
                        endingSelectionIndex = slotID;
                    }
                    else
                    {
                        startingSelectionIndex = slotID;
                        endingSelectionIndex = editSelectedSlotIDs[0];
                    }
                }
                else if (editSelectedSlotIDs.Count > 1)
                {
                    if (slotID < editSelectedSlotIDs[0])
                    {
                        startingSelectionIndex = slotID;
                        endingSelectionIndex = editSelectedSlotIDs[editSelectedSlotIDs.Count - 1];
                    }
                    else if (slotID > editSelectedSlotIDs[editSelectedSlotIDs.Count - 1])
                    {
                        startingSelectionIndex = editSelectedSlotIDs[0];
                        endingSelectionIndex = slotID;
                    }
                    else
                    {
                        if ((editSelectedSlotIDs[editSelectedSlotIDs.Count - 1] - slotID) > (slotID - editSelectedSlotIDs[0]))
                        {
                            startingSelectionIndex = slotID;
                            endingSelectionIndex = editSelectedSlotIDs[editSelectedSlotIDs.Count - 1];
                        }
                        else
                        {
                            startingSelectionIndex = editSelectedSlotIDs[0];
                            endingSelectionIndex = slotID;
                        }
                    }
                }
                else if (true == hasActiveSelection())
                {
                    int activeSelectedSlotID = indexOfActiveSelectedSlot();
                    if (activeSelectedSlotID < slotID)
                    {
                        startingSelectionIndex = activeSelectedSlotID;
                        endingSelectionIndex = slotID;
                    }
                    else
                    {
                        startingSelectionIndex = slotID;
                        endingSelectionIndex = activeSelectedSlotID;
                    }
                }
                else
                {
                    // With no edit or active selection there is no anchor, so no range is made.
                    startingSelectionIndex = 0;
                    endingSelectionIndex = 0;
                    canCreateSelectionRange = false;
                }

                if (canCreateSelectionRange)
                {
                    clearEditSelections();

                    for (int i = startingSelectionIndex; i <= endingSelectionIndex; i++)
                    {
                        // The active item inside the range becomes activeEditSelected, and the
                        // prior-active cache is left as it was.
                        if (views[i].selectionState == SelectionState.activeSelected)
                        {
                            processChildAtSlotID(i, SelectionState.activeEditSelected, false);
                        }
                        else
                        {
                            processChildAtSlotID(i, SelectionState.editSelected);
                        }
                    }
                }
            }

            //NOTE: we add this in so that we can calc if the selected group is contiguous and animate reorder or not, as needed
            if (selectionState == SelectionState.activeEditSelected || selectionState == SelectionState.editSelected)
            {
                addChildToSelectionGroupWithIndex(slotID);
            }
            else
            {
                removeChildFromSelectionGroupWithIndex(slotID);
            }

            if (transmitSelection)
            {
                setSelectionState(selectionState, slotID);
            }
            else
            {
                processChildAtSlotID(slotID, selectionState);
            }

            //NOTE: to allow for other scenarios to make a processing switch statement in tandem with different configurations on the same screen
            if (notifyOfConfigurationChange)
            {
                selectionConfigurationChanged();
            }

            // Drop-location hints, drag boundaries and slotIDAtEditStart are refreshed for every
            // state change, including deselection.
            updateDropLocationViewVisibilityStatesForSlotID(slotID);
            setDragBoundariesForDraggingChildWithSlotID(slotID);

            slotIDAtEditStart = slotID;
            scrollContentViewIfChildViewObscured(slots[slotID]);
        }

        private void processChildAtSlotID(int slotID, SelectionState selectionState, bool cachePriorActiveState = true)
        {
            // The cached prior active selection is used by restorePriorActiveSelection. It records
            // the active item that existed before this call, or this slot itself if none did.
            if (cachePriorActiveState && (selectionState == SelectionState.activeEditSelected || selectionState == SelectionState.activeSelected))
            {
                if (hasActiveSelection())
                {
                    int index = indexOfActiveEditSelectedSlot();
                    if (childSlotIDIsValid(index))
                    {
                        priorActiveSelectionData = (index, true);
                    }
                    else
                    {
                        priorActiveSelectionData = (indexOfActiveSelectedSlot(), false);
                    }
                }
                else
                {
                    priorActiveSelectionData = (slotID, selectionState == SelectionState.activeEditSelected ? true : false);
                }
            }

            // In multiple-selection mode the active item and the edit selections coexist. In
            // single mode, making one item active turns every other view to unSelected.
            if (supportsMultipleEditSelections)
            {
                if (SelectionState.activeSelected == selectionState)
                {
                    clearActiveSelection();

                    //NOTE: Below is a sp-ze bit of a hack, but works well to avoid a lot of work for the simplification it brings to SAMListView. We just remove this slot ID from the selection if it occurs there, because
                    //we know it is to become an active selection. Note that we must set preReorderActiveItemSlotID BEFORE calling removeChildFromSelectionGroup, as it updates the cache!
                    removeChildFromSelectionGroupWithIndex(slotID);

                    //updating for processChildAtSlotID
                    views[slotID].selectionState = SelectionState.activeSelected;
                    // The active item's slot is remembered, so reorder callbacks can report where
                    // it was before the reorder.
                    preReorderActiveItemSlotID = slotID;
                }
                else if (SelectionState.activeEditSelected == selectionState)
                {
                    clearActiveSelection();

                    addChildToSelectionGroupWithIndex(slotID);
                    
                    //updating for processChildAtSlotID
                    views[slotID].selectionState = SelectionState.activeEditSelected;
                    preReorderActiveItemSlotID = slotID;
                }
                else if (SelectionState.editSelected == selectionState)
                {
                    addChildToSelectionGroupWithIndex(slotID);
                    views[slotID].selectionState = SelectionState.editSelected;
                }
                else
                {
                    views[slotID].selectionState = SelectionState.unSelected;
                }
            }
            else
            {
                if (selectionState == SelectionState.activeSelected || selectionState == SelectionState.activeEditSelected)
                {
                    for (int i = 0; i < views.Count; i++)
                    {
                        SAMDraggableGrid gridInstance = views[i];
                        if (i == slotID)
                        {
                            gridInstance.selectionState = selectionState;
                        }
                        else
                        {
                            gridInstance.selectionState = SelectionState.unSelected;
                        }
                    }
                }
                else
                {
                    views[slotID].selectionState = selectionState;
                }
            }
        }

        private void addChildToSelectionGroupWithIndex(int slotID)
        {
            // editSelectedSlotIDs holds no duplicates and stays sorted ascending. Contiguity and
            // the pre-reorder snapshot are refreshed on every change.
            if (selectionGroupContainsSlotID(slotID))
            {
                return;
            }

            //update the active state
            editSelectedSlotIDs.Add(slotID);
            editSelectedSlotIDs.Sort();
            
            //update the contiguity property
            calcSelectionGroupIsContiguous();

            //update the client cache
            cachePreReorderSelectionGroupData();
        }

        private void removeChildFromSelectionGroupWithIndex(int slotID)
        {
            for (int i = 0; i < editSelectedSlotIDs.Count; i++)
            {
                if (slotID == editSelectedSlotIDs[i])
                {
                    editSelectedSlotIDs.RemoveAt(i);

                    //update the contiguity property
                    calcSelectionGroupIsContiguous();

                    //update the client cache
                    cachePreReorderSelectionGroupData();

                    return;
                }
            }
        }

        private bool selectionGroupContainsSlotID(int slotID)
        {
            for (int i = 0; i < editSelectedSlotIDs.Count; i++)
            {
                if (slotID == editSelectedSlotIDs[i])
                {
                    return true;
                }
            }
            return false;
        }

        private int getEditSelectedSlotIndexForSelectionGroup()
        {
            for (int i = 0; i < editSelectedSlotIDs.Count; i++)
            {
                if (editSelectedSlotIDs[i] == editTargetedSlotID)
                {
                    return i;
                }
            }
            return -1;
        }

        private void cachePreReorderSelectionGroupData()
        {
            preReorderEditSelectionData = new List<(int, Dictionary<string, string>)>();
            for (int i = 0; i < editSelectedSlotIDs.Count; i++)
            {
                preReorderEditSelectionData.Add((editSelectedSlotIDs[i], views[editSelectedSlotIDs[i]].propertyDict));
            }
        }

        private void calcSelectionGroupIsContiguous()
        {
            //if there are no selections, and 1 item cannot be a contiguous selection group
            if (editSelectedSlotIDs.Count <= 1)
            {
                selectionGroupIsContiguous = false;
                return;
            }
            
            //otherwise, we enter
            //we assume they are contiguous until we find otherwise for simplicity
            selectionGroupIsContiguous = true;
            
            //since the array is sorted, we can just iterate up indexes to find the first case of non-contiguity
            int last = editSelectedSlotIDs[0];
            // The list is sorted, so it is contiguous only if each ID is one more than the last.
            // For example, [4,5,7] fails at 7, where 6 was expected.
            for (int i = 1; i < editSelectedSlotIDs.Count; i++)
            {
                last++;
                if (editSelectedSlotIDs[i] != last)
                {
                    selectionGroupIsContiguous = false;
                    break;
                }
            }
        }

        private bool groupSelectionChangedSlots()
        {
            if (preReorderEditSelectionData.Count != editSelectedSlotIDs.Count)
            {
                System.Console.WriteLine("!!!SAMPositionManagerViewController.groupSelectionChangedSlots: Logic error: the pre-reorder data count differs from the editSelectedSlotIDs count!!!");
                return false;
            }

            //we only have to check the initial slot ID, when views are sorted. if this slotID changed, then
            //we need to transmit, because the group has moved, and we know that the first item in the
            //edit selection group was the one being grabbed for any group mode transition
            for (int i = 0; i < preReorderEditSelectionData.Count; i++)
            {
                // Members are compared position by position against the snapshot, so any shift of
                // the group is reported as a change.
                if (preReorderEditSelectionData[i].Item1 != editSelectedSlotIDs[i])
                {
                    return true;
                }
            }
            return false;
        }
        
        private List<(int, Dictionary<string, string>)> getSelectionGroupData()
        {
            if (editSelectedSlotIDs.Count > 1)
            {
                List<(int, Dictionary<string, string>)> returnArray = new List<(int, Dictionary<string, string>)>();

                for (int i = 0; i < editSelectedSlotIDs.Count; i++)
                {
                    returnArray.Add((editSelectedSlotIDs[i], views[editSelectedSlotIDs[i]].propertyDict));
                }
                return returnArray;
            }
            else
            {
                System.Console.WriteLine("!!!SAMPositionManager.getSelectionGroupData: Logic Error: there is no selection group!!!");
                return null;
            }
        }

        //NOTE: because this method is designed to work for vertical one-dimensional types only, we can simplify as below
        private Rect getSelectionGroupRect()
        {
            if (editSelectedSlotIDs.Count > 1)
            {
                if (slotArrangementType == SlotArrangementType.vertical && !isAutoMutatingSubtype())
                {
                    var groupView = views[editSelectedSlotIDs[0]];
                    var frame = groupView.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(groupView));

                    Point origin = new Point(frame.X, frame.Y);
                    // The height assumes equal slot heights and leaves gaps out. For example, 3
                    // members of height 40 give a rect 120 tall.
                    Size size = new Size(currentSlotWidth, currentSlotHeight * editSelectedSlotIDs.Count);
                    return new Rect(origin, size);
                }
                else
                {
                    System.Console.WriteLine("!!!SAMPositionManager.getSelectionGroupRect: only SlotArrangementType.vertical is currently supported!!!");
                    return getDefaultRect();
                }
            }
            else
            {
                System.Console.WriteLine("!!!SAMPositionManager.getSelectionGroupRect: Logic Error: there is no selection group!!!");
                return getDefaultRect(); //shouldn't get thrown, but we return something just in case
            }
        }

        public int getEditSelectionCount()
        {
            return editSelectedSlotIDs.Count;
        }

        public void clearEditSelections()
        {
            if (editSelectedSlotIDs.Count == 0)
            {
                return;
            }

            for (int i = 0; i < editSelectedSlotIDs.Count; i++)
            {
                // Clearing demotes activeEditSelected to activeSelected and editSelected to
                // unSelected, so the active item survives.
                SAMDraggableGrid slot = views[editSelectedSlotIDs[i]];
                if (SelectionState.activeEditSelected == slot.selectionState)
                {
                    slot.selectionState = SelectionState.activeSelected;
                }
                else if (SelectionState.editSelected == slot.selectionState)
                {
                    slot.selectionState = SelectionState.unSelected;
                }
                else
                {
                    System.Console.WriteLine("!!!SAMPositionManager.clearMultiSelection: A slot with unselected state was present in the Multi-selection array!!!");
                }
            }

            editSelectedSlotIDs.Clear();
        }

        #endregion
        
        
        #region - Individual Bin Management
        public bool removeChildWithSlotID(int slotID)
        {
            return removeChild(slotID);
        }

        public bool minimizeChildWithSlotID(int childID)
        {
            if (slotArrangementType == SlotArrangementType.horizontal || slotArrangementType == SlotArrangementType.vertical)
            {
                if (!childSlotIDIsValid(childID))
                {
                    System.Console.WriteLine("!!!Invalid child index passed to SAMPositionManager.minimizeChild!!!");
                    return false;
                }

                //NOTE: bypass animations case is processed in the switchSize method
                if (animationSystemIsActive())
                {
                    // Views are tracked only when animating, because an immediate resize produces
                    // no completion callback to clear the entry.
                    sizeIsChangingForChildWithSlotID(childID);
                }
                
                willMinimizeChild(childID);

                return switchChildToSizeLimit(false, childID);
            }
            else
            {
                System.Console.WriteLine("!!!SAMPositionManager.minimizeChild: Current SlotArrangementType requires that all slots are the same size!!!");
                return false;
            }
        }

        public bool maximizeChildWithSlotID(int childID)
        {
            if (slotArrangementType == SlotArrangementType.horizontal || slotArrangementType == SlotArrangementType.vertical)
            {
                if (!childSlotIDIsValid(childID))
                {
                    System.Console.WriteLine("!!!Invalid child index passed to SAMPositionManager.maximizeChild!!!");
                    return false;
                }

                //NOTE: bypass animations case is processed in the switchSize method
                if (animationSystemIsActive())
                {
                    sizeIsChangingForChildWithSlotID(childID);
                }
                
                willMaximizeChild(childID);

                return switchChildToSizeLimit(true, childID);
            }
            else
            {
                System.Console.WriteLine("!!!SAMPositionManager.maximizeChild: Current SlotArrangementType requires that all slots are the same size!!!");
                return false;
            }
        }
        #endregion

        #region - Move Management
        public void moveSlotToAlternateLocationWithStartingSlotID(int slotID, bool isUserTriggered)
        {
            if (reorderManagementInterface == null)
            {
                return;
            }

            if (childSlotIDIsValid(slotID))
            {
                // notWithinSlotIdentifier (-2) from the reorder interface means the child has no
                // alternate location.
                int additionIndex = reorderManagementInterface.alternateIndexForChildWithPropertyDict(views[slotID].propertyDict);

                if (SAMPositionManager.notWithinSlotIdentifier != additionIndex)
                {
                    bringChildToFrontWithSlotID(slotID);
                    moveSlot(slotID, additionIndex, isUserTriggered);
                }
            }
        }
        #endregion

        public bool scrollsHorizontally()
        {
            if (slotArrangementType == SlotArrangementType.gridHorizontalScroll || slotArrangementType == SlotArrangementType.horizontal)
            {
                return true;
            }
            return false;
        }

        private static bool removeAllSlotsPredicateMethod(Rect rect) { return true; }
        private static bool removeAllDoublesPredicateMethod(double value) { return true; }
        
        private Rect getDefaultRect()
        {
            Size size = new Size((float)currentSlotWidth, (float)currentSlotHeight);
            Point origin = new Point(0.0, 0.0);
            return new Rect(origin, size);
        }

        
        private void hideCursor()
        {
            Mouse.OverrideCursor = System.Windows.Input.Cursors.None;
        }

        private void showCursor()
        {
            Mouse.OverrideCursor = null;
        }

        private void bringAllSlotsToFront()
        {
            for (int i = 0; i < views.Count; i++)
            {
                bringChildToFrontWithSlotID(i);
            }
        }

        private bool animationSystemIsActive()
        {
            if (!bypassAllAnimations && !disableAnimations)
            {
                return true;
            }
            return false;
        }

        #region - Auto Mutating Resizing
        private void scrollViewSizeChanged(object sender, SizeChangedEventArgs e)
        {
            //NOTE: this method is used to handle visualization of autoMutatingManagmentTypes AND oneDimensionalManagement Types with auto size to nonDragDimension enabled OR autoSizeMaxWidthToLogicalScrollViewWidth enabled. But we take care to avoid calling recalcSlots to resize the slots when none of these are active, because we calc the slots when the views are actually getting added, so if there is no autoMutating or other autoSizing flag on, we don't need to do anything here
            if (e.NewSize.Height > 0 && e.NewSize.Width > 0 && e.PreviousSize != e.NewSize)
            {
                // Size changes are ignored while either dimension is 0 or the size is unchanged.
                // Only auto-sizing or auto-mutating layouts respond.
                if (autoSizeToNonDragDimension)
                {
                    recalcSlots();
                    drawConnectorLine();
                }
                else if (autoSizeMaxWidthToLogicalScrollViewWidth)
                {
                    // Slot widths track the new width immediately, and groupers are rebuilt at the
                    // new size.
                    disableAnimations = true;
                    sizeSlotWidthsForLogicalScrollViewSize();
                    
                    if (listItemGrouperData != null)
                    {
                        addSlotGroupers(listItemGrouperData);
                    }
                    disableAnimations = false;
                }

                // isAutoMutatingSlots is checked here so that a resize during a mutation does not
                // start another one.
                if (isAutoMutatingSubtype() && !isAutoMutatingSlots)
                {
                    mutateSlotProperties();
                }

                lastScrollViewSize = e.NewSize;
            }
        }
        
        /// <summary>
        /// Chooses a layout for the auto-mutating types. It first tries a single line at the
        /// maximum margins, then a single line at margins grown from their minimums, then asks the
        /// parent to resize, and finally falls back to a grid.
        /// </summary>
        private void mutateSlotProperties()
        {
            if (slots.Count == 0)
            {
                return;
            }

            // A NaN Width (no explicit width set) compares false here, so it does not stop the
            // method.
            if (scrollView.Width <= 0)
            {
                return;
            }

            if (!isAutoMutatingSubtype())
            {
                System.Console.WriteLine("!!!Logic Error. SAMPositionManagerViewController.mutateSlots called when there is no autoMutating slot arrangement subtype!!!");
                return;
            }
            
            // The logical width must be current before the fit tests, because it includes or
            // excludes the vertical scroll bar.
            calcLogicalScrollViewWidth();

            // stop reentrant calls
            isAutoMutatingSlots = true;

            // recalc
            bool recalcNeeded = false;

            // While isAutoMutatingSlots is true, every accessor's recalcSlots call returns at
            // once. The slots are only laid out by the explicit recalcSlots calls once the flag is
            // cleared.
            if (autoMutatingManagementType == AutoMutatingManagementType.autoMutatingVertical)
            {
                //NOTE: we test for the max left and right margins because if all slots fit horizontally non-scrolling at the maximum priory margin widths, then that is the way we want to go

                //test if all of the children fit horizontally in the current scrollView using the current slot width and min gap, but no left and right margins
                if (allSlotsFitHorizontallyAtMinGapSize(getScrollViewWidth(), false).Item1)
                {
                    //switch to full screen horizontal mode
                    currentLeftMarginAccessor = leftMarginMax;
                    currentRightMarginAccessor = rightMarginMax;
                    // autoMutatingVertical lays its children out as a one-row horizontal line
                    // whenever they all fit.
                    slotArrangementType = SlotArrangementType.horizontal;

                    //calc the current slot gap X animation begin and end values
                    calcCurrentSlotGapXForAvailableSpace(getScrollViewWidth());

                    // The parent height is the first slot's top plus one slot height plus the
                    // bottom margin. For example, 20 + 80 + 20 = 120.
                    double newParentHeight = slots[0].Y + currentSlotHeight + currentBottomMargin;  //margins are equal for oneDimensional, so side doesn't matter
                    
                    //update bin Height
                    if (resizeParentRequestInterface != null)
                    {
                        resizeParentRequestInterface.resizeViewIfPossible(newParentHeight, Dimension.y);
                    }
                    
                    recalcNeeded = true;
                }
                //otherwise, we determine how to continue the manoevering
                else
                {
                    (bool, double) result = allSlotsFitHorizontallyAtMinGapSize(getScrollViewWidth(), true);   //test with margins this time
                    // The second value is the width left over at minimum margins and gaps. It is
                    // shared out between the margins before the gap is spread.
                    if (result.Item1)
                    {
                        //calc the left and right margins
                        calcCurrentHorizontalMarginSizesWithExtraSpace(result.Item2);

                        //calc the current slot gap X animation begin and end values
                        calcCurrentSlotGapXForAvailableSpace(getScrollViewWidth());

                        //flag that resizing needs to take place at the endAutoMutatingItemProperties call
                        recalcNeeded = true;
                    }
                    else
                    {
                        //enter full dynamic sizing scenario: no slots fit with min margins and gap size, but we will try to increase parent size to compensate

                        //switch to no left and right margins
                        currentLeftMarginAccessor = leftMarginMin;
                        currentRightMarginAccessor = rightMarginMin;

                        //we try to resize the parent
                        if (slotArrangementType == SlotArrangementType.horizontal)
                        {
                            // The requested width is the scroll view width plus the overflow
                            // reported by allSlotsFitHorizontallyAtMinGapSize, which is what keeps
                            // every slot in one row at its current size.
                            if (resizeParentRequestInterface != null)
                            {
                                //NOTE: by passing the result.Item2 value we are requesting to keep the extra to keep bins all the same size (that is the defining feature of .horizontal) - only avail for .horizontal
                                var resizeResult = resizeParentRequestInterface.resizeViewIfPossible(getScrollViewWidth() + result.Item2, Dimension.x);
                                
                                //view size change to fit slots fully successfully
                                if (resizeResult.Item1 == ResizeRequestSuccess.success)
                                {
                                    //calc the current slot gap X animation begin and end values
                                    calcCurrentSlotGapXForAvailableSpace(resizeResult.Item2);

                                    recalcNeeded = true;

                                    double newParentHeight = currentSlotHeight + currentTopMargin + currentBottomMargin;  //margins are equal for oneDimensional, so side doesn't matter
                                    resizeParentRequestInterface.resizeViewIfPossible(newParentHeight, Dimension.y);
                                }
                                //resize failed- switch to grid and attempt to fit children with one row and childCount columns
                                else if(resizeResult.Item1 == ResizeRequestSuccess.failure || resizeResult.Item1 == ResizeRequestSuccess.partialSuccess)
                                {
                                    //we go to one row if pageWidth corresponds to 0 columns (ie, the view cannot fit anything in the x dimension)
                                    var columnCount = calcColumnCountForAvailableSpace(resizeResult.Item2);
                                    // A width too narrow for even one column still gets one
                                    // column, so the grid always has at least one.
                                    if (0 == columnCount)
                                    {
                                        columnCount++;
                                    }
		                            // This setter's recalcSlots is suppressed by
		                            // isAutoMutatingSlots, so the column locations are computed
		                            // explicitly below.
		                            pageColumnCountAccessor = columnCount;

		                            //we call this to set those variables for child location calcualtions, even though we are going to bypass dynamic sizing
		                            calcCurrentSlotGapXForAvailableSpace(resizeResult.Item2);
		                            calcColumnLocations();

                                    slotArrangementType = SlotArrangementType.gridVerticalScroll;

                                    // The flag is cleared before recalcSlots so that the layout
                                    // actually runs now. The slots are read straight after this to
                                    // size the parent.
                                    isAutoMutatingSlots = false;
                                    recalcSlots();

                                    // The parent is sized to end at the last row: the last slot's
                                    // Y plus one slot height plus the bottom margin.
                                    double newParentHeight = slots[slots.Count - 1].Y + currentSlotHeight + currentBottomMargin;  //margins are equal for oneDimensional, so side doesn't matter
                                    resizeParentRequestInterface.resizeViewIfPossible(newParentHeight, Dimension.y);
                                }
                            }
                        }
                        else if (slotArrangementType == SlotArrangementType.gridVerticalScroll)
                        {
                            // Once in grid mode, the layout returns to a single horizontal line as
                            // soon as every child fits in one row. Otherwise the column count is
                            // refreshed and clamped to at least 1.
                            int newPageColCount = calcColumnCountForAvailableSpace(getScrollViewWidth());

                            //switch to 1-dimensional horizontal if needed
                            if (newPageColCount == slots.Count)
                            {
                                slotArrangementType = SlotArrangementType.horizontal;
                                recalcNeeded = true;
                            }
                            
                            //recalc if needed
                            else if (newPageColCount != pageColumnCount)
                            {
                                if (newPageColCount > 1)
                                {
                                    pageColumnCountAccessor = newPageColCount;
                                }
                                else
                                {
                                    pageColumnCountAccessor = 1;
                                }
                                calcColumnLocations();
                                recalcNeeded = true;
                            }

                            //calc the current slot gap X
                            calcCurrentSlotGapXForAvailableSpace(getScrollViewWidth());

                            // As in the failure branch, the slots must be laid out now, because
                            // the parent height below is read from the last slot.
                            isAutoMutatingSlots = false;
                            recalcSlots();

                            double newParentHeight = slots[slots.Count - 1].Y + currentSlotHeight + currentBottomMargin;  //margins are equal for oneDimensional, so side doesn't matter
                            resizeParentRequestInterface.resizeViewIfPossible(newParentHeight, Dimension.y);
                        }
                    }
                }
            }
            else if (autoMutatingManagementType == AutoMutatingManagementType.autoMutatingHorizontal)
            {
                //test if all of the children fit vertically in the current scrollView using the current slot height and min gap, but no top and bottom margins
                if (allSlotsFitVerticallyAtMinGapSize(scrollView.ActualHeight, false).Item1)
                {
                    //switch to no top and bottom margins
                    currentTopMarginAccessor = topMarginMax;
                    currentBottomMarginAccessor = bottomMarginMax;
                    calcCurrentSlotGapYForAvailableSpace(scrollView.ActualHeight);

                    recalcNeeded = true;
                }
                else
                {
                    (bool, double) result = allSlotsFitVerticallyAtMinGapSize(scrollView.ActualHeight, true);   //test with margins this time

                    if (result.Item1)
                    {
                        //calc the left and right margins
                        calcCurrentVerticalMarginSizesWithExtraSpace(result.Item2);

                        //calc the current slot gap X animation begin and end values
                        calcCurrentSlotGapYForAvailableSpace(scrollView.ActualHeight);

                        recalcNeeded = true;
                    }
                    else
                    {
                        //enter full dynamic sizing scenario: no slots fit with min margins and gap size, but we will try to increase parent size to compensate
                        
                        //switch to no left and right margins
                        currentTopMarginAccessor = topMarginMin;
                        currentBottomMarginAccessor = bottomMarginMin;

                        //we try to resize the parent
                        if (slotArrangementType == SlotArrangementType.vertical)
                        {
                            // The fit is tested again with the minimum margins just applied. Only
                            // a genuine overflow asks the parent for more height.
                            var fitResultWithoutMargins = allSlotsFitVerticallyAtMinGapSize(scrollView.ActualHeight, false);
                            if (!fitResultWithoutMargins.Item1)
                            {
                                if (resizeParentRequestInterface != null)
                                {
                                    //NOTE: by passing the result.Item2 value we are requesting to keep the extra to keep bins all the same size (that is the defining feature of .horizontal) - only avail for .horizontal
                                    var resizeResult = resizeParentRequestInterface.resizeViewIfPossible(fitResultWithoutMargins.Item2, Dimension.y);
                                    
                                    //view size change to fit slots fully successfully
                                    if (resizeResult.Item1 == ResizeRequestSuccess.success)
                                    {
                                        //calc the current slot gap X animation begin and end values
                                        calcCurrentSlotGapYForAvailableSpace(resizeResult.Item2);
                                        
                                        recalcNeeded = true;

                                        double newParentWidth = getScrollViewWidth();
                                        double currentContentWidth = currentSlotWidth + currentLeftMargin + currentRightMargin;
                                        if (newParentWidth != currentContentWidth)
                                        {
                                            resizeParentRequestInterface.resizeViewIfPossible(newParentWidth - currentContentWidth, Dimension.x);
                                        }
                                        
                                    }
                                    //resize failed- switch to grid and attempt to fit children with one row and childCount columns
                                    else if (resizeResult.Item1 == ResizeRequestSuccess.failure || resizeResult.Item1 == ResizeRequestSuccess.partialSuccess)
                                    {
                                        //we go to one row if pageWidth corresponds to 0 columns (ie, the view cannot fit anything in the x dimension)
                                        var rowCount = calcRowCountForAvailableSpace(scrollView.ActualHeight);
                                        if (0 == rowCount)
                                        {
                                            rowCount++;
                                        }
                                        pageRowCountAccessor = rowCount;

                                        //we call this to set those variables for child location calcualtions, even though we are going to bypass dynamic sizing
                                        calcCurrentSlotGapYForAvailableSpace(resizeResult.Item2);
                                        calcRowLocations();

                                        slotArrangementType = SlotArrangementType.gridHorizontalScroll;

                                        recalcNeeded = true;

                                        //we just reset the margins
                                        double newParentWidth = getScrollViewWidth();
                                        double newContentWidth = slots[slots.Count - 1].X + currentLeftMargin + currentRightMargin;
                                        if (newParentWidth != newContentWidth)
                                        {
                                            resizeParentRequestInterface.resizeViewIfPossible(newParentWidth - newContentWidth, Dimension.x);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                double newParentWidth = getScrollViewWidth();
                                double newContentWidth = currentSlotWidth + currentLeftMargin + currentRightMargin;
                                if (newParentWidth != newContentWidth)
                                {
                                    resizeParentRequestInterface.resizeViewIfPossible(newParentWidth - newContentWidth, Dimension.x);
                                }
                            }
                        }
                        else if (slotArrangementType == SlotArrangementType.gridHorizontalScroll)
                        {
                            // This mirrors the gridVerticalScroll branch with rows in place of
                            // columns. It returns to a single vertical line once every child fits
                            // in one column.
                            int newPageRowCount = calcRowCountForAvailableSpace(scrollView.ActualHeight);

                            //switch to 1-dimensional horizontal if needed
                            if (newPageRowCount == slots.Count)
                            {
                                slotArrangementType = SlotArrangementType.vertical;

                                //calc the current slot gap X
                                calcCurrentSlotGapYForAvailableSpace(scrollView.ActualHeight);

                                recalcNeeded = true;
                            }
                            //recalc if needed
                            else if (newPageRowCount != pageRowCount)
                            {
                                if (newPageRowCount > 1)
                                {
                                    pageRowCountAccessor = newPageRowCount;
                                }
                                else
                                {
                                    pageRowCountAccessor = 1;
                                }

                                //calc the current slot gap X
                                calcCurrentSlotGapYForAvailableSpace(scrollView.ActualHeight);

                                calcRowLocations();
                                recalcNeeded = true;
                            }

                            double newParentWidth = getScrollViewWidth();
                            double newContentWidth = slots[slots.Count - 1].X + currentSlotWidth + currentRightMargin;
                            if (newParentWidth != newContentWidth)
                            {
                                resizeParentRequestInterface.resizeViewIfPossible(newParentWidth - newContentWidth, Dimension.x);
                            }
                        }
                    }
                }
            }

            // Any branch that has not already laid out the slots asks for a single recalc here,
            // after the reentrancy guard is lifted.
            isAutoMutatingSlots = false;

            if (recalcNeeded)
            {
                recalcSlots();
            }
        }

        /// <summary>
        /// Returns whether every slot fits in one row at the minimum gap. When they fit, the second
        /// value is the spare width. When they do not, it is the overflow plus the scroll view's
        /// ActualWidth, which is the width that would fit them all.
        /// </summary>
        private (bool, double) allSlotsFitHorizontallyAtMinGapSize(double parentWidth, bool withMinMargins)
        {
            double slotCount = slots.Count;
            
            double availableWidth;
            if (withMinMargins)
            {
                // For example, a width of 500 with margins of 20 and 20, 4 slots and a gap of 10
                // leaves 500 - (40 + 30) = 430. Slots 100 wide need 400, giving (true, 30); slots
                // 120 wide need 480, giving (false, 50 + ActualWidth).
                availableWidth = parentWidth - (leftMarginMin + rightMarginMin + ((slotCount - 1) * minGapBetweenSlotsX));
            }
            else
            {
                availableWidth = parentWidth - (currentLeftMargin + currentRightMargin + ((slotCount - 1) * minGapBetweenSlotsX));
            }
            
            double requiredWidth = slotCount * currentSlotWidth;
            
            if (requiredWidth <= availableWidth)
            {
                return (true, availableWidth - requiredWidth);
            }
            return (false, requiredWidth - availableWidth + scrollView.ActualWidth);
        }

        /// <summary>
        /// This is the vertical counterpart of allSlotsFitHorizontallyAtMinGapSize, using heights,
        /// top and bottom margins, and ActualHeight.
        /// </summary>
        private (bool, double) allSlotsFitVerticallyAtMinGapSize(double parentHeight, bool withMinMargins)
        {
            double slotCount = slots.Count;
            double availableHeight;
            if (withMinMargins)
            {
                availableHeight = parentHeight - (topMarginMin + bottomMarginMin + ((slotCount - 1) * minGapBetweenSlotsY));
            }
            else
            {
                availableHeight = parentHeight - (currentTopMargin + currentBottomMargin + ((slotCount - 1) * minGapBetweenSlotsY));
            }
            double requiredHeight = slotCount * currentSlotHeight;
            
            if (requiredHeight <= availableHeight)
            {
                return (true, availableHeight - requiredHeight);
            }
            return (false, requiredHeight - availableHeight + scrollView.ActualHeight);
        }

        /// <summary>
        /// Spreads the width left after the margins evenly between the slots. The result passes
        /// through the accessor and is clamped to [minGapBetweenSlotsX, maxGapBetweenSlotsX]. The
        /// method returns true only if the clamped gap changed.
        /// </summary>
        private bool calcCurrentSlotGapXForAvailableSpace(double availableSpace)
        {
            if (slots.Count == 0)
            {
                return false;
            }
            
            if (!isAutoMutatingSubtype())
            {
                System.Console.WriteLine("!!!Logic Error. SAMPositionManagerViewController.calcCurrentSlotGapX called when there is no autoMutating slot arrangement subtype!!!");
                return false;
            }

            double totalHorizontalMargins = currentLeftMargin + currentRightMargin;
            double spaceAfterMargins = availableSpace - totalHorizontalMargins;
            double previousGap = currentGapBetweenSlotsX;

            if (slotArrangementType == SlotArrangementType.horizontal)
            {
                if (slots.Count == 1)
                {
                    // A lone slot gets all the remaining width as its gap. The accessor then
                    // clamps it to maxGapBetweenSlotsX.
                    currentGapBetweenSlotsXAccessor = spaceAfterMargins - currentSlotWidth;  //same as zero which is the minimum gap
                }
                else if (slots.Count == 2)
                {
                    currentGapBetweenSlotsXAccessor = (spaceAfterMargins - 2.0 * currentSlotWidth) / 2.0;
                }
                else
                {
                    // With n slots the gap is (space - n * width) / (n - 1). For example, a space
                    // of 460 holding 4 slots 100 wide gives (460 - 400) / 3 = 20.
                    double numSlotsToAvoidFirstAndLastCols = slots.Count - 2.0;
                    double widthOfSlotsBetweenFirstAndLastCols = numSlotsToAvoidFirstAndLastCols * currentSlotWidth;
                    double numSpacesOutsideFirstAndLastSlots = numSlotsToAvoidFirstAndLastCols + 1.0;
                    currentGapBetweenSlotsXAccessor = (spaceAfterMargins - 2.0 * currentSlotWidth - widthOfSlotsBetweenFirstAndLastCols) / numSpacesOutsideFirstAndLastSlots;
                }
            }
            else if (slotArrangementType == SlotArrangementType.gridVerticalScroll)
            {
                // The grid uses the page column count rather than the child count, because only
                // one row's worth of slots shares the width.
                if (pageColumnCount == 1)
                {
                    currentGapBetweenSlotsXAccessor = spaceAfterMargins - currentSlotWidth;
                }
                else if (pageColumnCount == 2)
                {
                    currentGapBetweenSlotsXAccessor = (spaceAfterMargins - 2.0 * currentSlotWidth) / 2.0;
                }
                else
                {
                    double numCols = pageColumnCount - 2.0;
                    double widthOfSlotsBetweenFirstAndLastCols = numCols * currentSlotWidth;
                    double numSpacesOutsideFirstAndLastSlots = numCols + 1.0;
                    currentGapBetweenSlotsXAccessor = (spaceAfterMargins - (2.0 * currentSlotWidth + widthOfSlotsBetweenFirstAndLastCols)) / numSpacesOutsideFirstAndLastSlots;
                }
            }
            return currentGapBetweenSlotsX != previousGap;
        }

        /// <summary>
        /// This is the vertical counterpart of calcCurrentSlotGapXForAvailableSpace, clamped to
        /// [minGapBetweenSlotsY, maxGapBetweenSlotsY].
        /// </summary>
        private bool calcCurrentSlotGapYForAvailableSpace(double availableSpace)
        {
            if (slots.Count == 0)
            {
                return false;
            }
            
            if (!isAutoMutatingSubtype())
            {
                System.Console.WriteLine("!!!Logic Error. SAMPositionManagerViewController.calcCurrentSlotGapY called when there is no autoMutating slot arrangement subtype!!!");
                return false;
            }

            double totalVerticalMargins = currentTopMargin + currentBottomMargin;
            double spaceAfterMargins = availableSpace - totalVerticalMargins;
            double previousGap = currentGapBetweenSlotsY;


            if (slotArrangementType == SlotArrangementType.vertical)
            {
                if (slots.Count == 1)
                {
                    currentGapBetweenSlotsYAccessor = spaceAfterMargins - currentSlotHeight;  //same as zero which is the minimum gap
                }
                else if (slots.Count == 2)
                {
                    currentGapBetweenSlotsYAccessor = (spaceAfterMargins - 2.0 * currentSlotHeight) / 2.0;
                }
                else
                {
                    double numSlotsToAvoidFirstAndLastRows = slots.Count - 2.0;
                    double heightOfSlotsBetweenFirstAndLastRows = numSlotsToAvoidFirstAndLastRows * currentSlotHeight;
                    double numSpacesOutsideFirstAndLastSlots = numSlotsToAvoidFirstAndLastRows + 1.0;
                    currentGapBetweenSlotsYAccessor = (spaceAfterMargins - 2.0 * currentSlotHeight - heightOfSlotsBetweenFirstAndLastRows) / numSpacesOutsideFirstAndLastSlots;
                }
            }
            else if (slotArrangementType == SlotArrangementType.gridHorizontalScroll)
            {
                if (pageRowCount == 1)
                {
                    currentGapBetweenSlotsYAccessor = spaceAfterMargins - currentSlotHeight;
                }
                else if (pageRowCount == 2)
                {
                    currentGapBetweenSlotsYAccessor = (spaceAfterMargins - 2.0 * currentSlotHeight) / 2.0;
                }
                else
                {
                    double numSlotsToAvoidFirstAndLastRows = pageRowCount - 2.0;
                    double heightOfSlotsBetweenFirstAndLastRows = numSlotsToAvoidFirstAndLastRows * currentSlotHeight;
                    double numSpacesOutsideFirstAndLastSlots = numSlotsToAvoidFirstAndLastRows + 1.0;
                    currentGapBetweenSlotsYAccessor = (spaceAfterMargins - 2.0 * currentSlotHeight - heightOfSlotsBetweenFirstAndLastRows) / numSpacesOutsideFirstAndLastSlots;
                }
            }
            return currentGapBetweenSlotsY != previousGap;
        }

        /// <summary>
        /// Splits spare width between the left and right margins. Each half starts from its
        /// margin's minimum, and anything beyond one side's maximum spills to the other side. The
        /// accessors clamp the final values.
        /// </summary>
        private void calcCurrentHorizontalMarginSizesWithExtraSpace(double extraSpace)
        {
            // With no spare width the fields are written directly, so there is no clamping and no
            // recalc request.
            if (extraSpace == 0)
            {
                currentLeftMargin = leftMarginMin;
                currentRightMargin = rightMarginMin;
                return;
            }

            double halfExtraSpace = extraSpace / 2.0;
            bool spaceToSplitWithoutExceedingLeftMax = (leftMarginMin + halfExtraSpace) <= leftMarginMax;
            bool spaceToSplitWithoutExceedingRightMax = (rightMarginMin + halfExtraSpace) <= rightMarginMax;

            if (spaceToSplitWithoutExceedingLeftMax && spaceToSplitWithoutExceedingRightMax)
            {
                currentLeftMarginAccessor = leftMarginMin + halfExtraSpace;
                currentRightMarginAccessor = rightMarginMin + halfExtraSpace;
            }
            else if (!spaceToSplitWithoutExceedingLeftMax)
            {
                // For example, with extra 40, left min 10 and max 25: the half of 20 would make
                // left 30, so left is 25 and right is set to 20 + (20 - 15) = 25 before clamping.
                currentLeftMarginAccessor = leftMarginMax;
                currentRightMarginAccessor = halfExtraSpace + (halfExtraSpace - (leftMarginMax - leftMarginMin));
            }
            else
            {
                currentRightMarginAccessor = rightMarginMax;
                currentLeftMarginAccessor = halfExtraSpace + (halfExtraSpace - (rightMarginMax - rightMarginMin));
            }
        }

        private void calcCurrentVerticalMarginSizesWithExtraSpace(double extraSpace)
        {
            if (extraSpace == 0)
            {
                currentTopMarginAccessor = topMarginMin;
                currentBottomMarginAccessor = bottomMarginMin;
                return;
            }

            double halfExtraSpace = extraSpace / 2.0;
            bool spaceToSplitWithoutExceedingTopMax = (topMarginMin + halfExtraSpace) <= topMarginMax;
            bool spaceToSplitWithoutExceedingBottomMax = (bottomMarginMin + halfExtraSpace) <= bottomMarginMax;

            if (spaceToSplitWithoutExceedingTopMax && spaceToSplitWithoutExceedingBottomMax)
            {
                currentTopMarginAccessor = topMarginMin + halfExtraSpace;
                currentBottomMarginAccessor = bottomMarginMin + halfExtraSpace;
            }
            else if (!spaceToSplitWithoutExceedingTopMax)
            {
                currentTopMarginAccessor = topMarginMax;
                currentBottomMarginAccessor = halfExtraSpace + (halfExtraSpace - (topMarginMax - topMarginMin));
            }
            else
            {
                currentBottomMarginAccessor = bottomMarginMax;
                currentTopMarginAccessor = halfExtraSpace + (halfExtraSpace - (bottomMarginMax - bottomMarginMin));
            }
        }

        /// <summary>
        /// Counts how many columns fit at the current slot width. A zero result means not even one
        /// slot fits, and callers that need a column raise it to 1.
        /// </summary>
        private int calcColumnCountForAvailableSpace(double availableSpace)
        {
            double totalHorizontalMargins = currentLeftMargin + currentRightMargin;
            double spaceAfterMargins = availableSpace - totalHorizontalMargins;
            int pageColCount = 0;
            
            //column count determination for child counts 1 or 2 is specially calculated because youhave the potential for a very wide slot where the gap will be wider than the slot
            //we need to determine whether to render 1 column left justified or two columns split into another column if there is not space for the max gap plus the 2 slots
            if (slots.Count == 1 && currentSlotWidth < spaceAfterMargins)
            {
                // A single slot narrower than the available width returns 0 here, before either
                // sizing type is considered.
                return pageColCount;
            }
            
            // This is a greedy count at the minimum gap, capped at the child count. For example, a
            // space of 350 with slots 100 wide and a gap of 20 gives 100, then +120, then +120 =
            // 340, so 3 columns.
            if (gridAutoSlotGapSizingType == GridAutoSlotGapSizingType.minimumGaps)
            {
                spaceAfterMargins -= currentSlotWidth;
                if (spaceAfterMargins < 0)
                {
                    return pageColCount;
                }
                pageColCount++;
                
                for (int i = slots.Count - 2; i >= 0; i--)
                {
                    spaceAfterMargins = spaceAfterMargins - minGapBetweenSlotsX;
                    if (spaceAfterMargins < 0)
                    {
                        return pageColCount;
                    }
                    spaceAfterMargins -= currentSlotWidth;
                    if (spaceAfterMargins < 0)
                    {
                        return pageColCount;
                    }
                    pageColCount++;
                }
            }
            else if (gridAutoSlotGapSizingType == GridAutoSlotGapSizingType.evenSlotDistribution)
            {
                if (slots.Count == 1)
                {
                    pageColCount = 1;
                }
                else if (slots.Count == 2)
                {
                    if (spaceAfterMargins - (2 * currentSlotWidth + minGapBetweenSlotsX) >= 0)
                    {
                        pageColCount = 2;
                    }
                    else
                    {
                        pageColCount = 1;
                    }
                }
                else
                {
                    // Columns of three or more use the minimum gap, but the count is then reduced
                    // so that the rows come out as evenly filled as possible.
                    if (currentSlotWidth > spaceAfterMargins || spaceAfterMargins - (currentSlotWidth * 2 + minGapBetweenSlotsX) < 0)
                    {
                        pageColCount = 1;
                    }
                    else
                    {
                        pageColCount = 2;

                        //increment by one slotWidth and a gap each time
                        double slotPlusGapWidth = currentSlotWidth + minGapBetweenSlotsX;

                        //oldest frame
                        double occupiedWidth = currentSlotWidth * 2 + minGapBetweenSlotsX;
                        while (occupiedWidth + slotPlusGapWidth <= spaceAfterMargins)
                        {
                            occupiedWidth += slotPlusGapWidth;

                            //we count columns as we add until we get as close as possible
                            pageColCount++;
                        }
                        
                        //got a column count that is realistic, but not spread evenly. we check for even distribution with this logic
                        /*
                         if we have 11 slots, 4 fit in 1x, 6 in another, we can spread them evenly by using a pageColumnCount of 6, because:
                         (int)ceil(11 / 5) will only be 3, but ceil(11 / 6) will be 2
                         this wouldn't occur for a table with two or max of three slots. It occurs only when a singleton in an additional column would still not be filled.
                         so, to fix - make sure we are dividing eventually into spaces that are smaller

                         I did tested an iterative approach vs this, it didn't work, so please don't try the iterative approach. The math necessarily works.
                        */
                        int numRowsForPageColCount = (int)Math.Ceiling((double)slots.Count / (double)pageColCount);
                        int pageColCountAdjusted = (int)Math.Ceiling((double)slots.Count / (double)numRowsForPageColCount);  //now this one will work out properly with the example above
                        // For example, 7 slots with 5 that fit per row need ceil(7/5) = 2 rows.
                        // With 2 rows, ceil(7/2) = 4 columns suffice, so 4 columns are used and
                        // the rows hold 4 and 3.
                        if (pageColCountAdjusted < pageColCount)
                        {
                            pageColCount = pageColCountAdjusted;
                        }
                    }
                }
            }
            return pageColCount;
        }

        /// <summary>
        /// A greedy count of rows at the minimum vertical gap, capped at the child count. Zero
        /// means not even one slot height fits.
        /// </summary>
        private int calcRowCountForAvailableSpace(double availableSpace)
        {
            double totalVerticalMargins = currentTopMargin + currentBottomMargin;
            double spaceAfterMargins = availableSpace - totalVerticalMargins;
            int rowCount = 0;

            spaceAfterMargins -= currentSlotHeight;
            if (spaceAfterMargins < 0)
            {
                return rowCount;
            }
            rowCount++;
                
            for (int i = slots.Count - 2; i >= 0; i--)
            {
                spaceAfterMargins = spaceAfterMargins - minGapBetweenSlotsY;
                if (spaceAfterMargins < 0)
                {
                    return rowCount;
                }
                spaceAfterMargins -= currentSlotHeight;
                if (spaceAfterMargins < 0)
                {
                    return rowCount;
                }
                rowCount++;
            }
            return rowCount;
        }


        #endregion
        
        /// <summary>
        /// Moves the dragged view by the delta, clamped to the drag boundaries along the layout
        /// axis. It then reorders if the view's center hovers over another slot.
        /// </summary>
        private void processMoveRequestForChild(SAMDraggableGrid draggableGrid, int slotID, Point distanceDragged)
        {
            var currentFrame = draggableGrid.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(draggableGrid));
            TranslateTransform newTransform = new TranslateTransform();
            newTransform.X = currentFrame.X;
            newTransform.Y = currentFrame.Y;

            if (slotArrangementType == SlotArrangementType.horizontal)
            {
                // For example, with boundaries 91 and 400, a view 100 wide at X 280 dragged by +50
                // would end at 430, so it is placed at X 300.
                if (-1 == startingDragBoundary || -1 == endingDragBoundary)
                {
                    newTransform.X += distanceDragged.X;
                }
                else
                {
                    var newXLeft = newTransform.X + distanceDragged.X;
                    var newXRight = newTransform.X + distanceDragged.X + draggableGrid.Width;

                    if (newXLeft < startingDragBoundary)
                    {
                        newTransform.X = startingDragBoundary;
                    }
                    else if (newXRight > endingDragBoundary)
                    {
                        newTransform.X = endingDragBoundary - draggableGrid.Width;
                    }
                    else
                    {
                        newTransform.X += distanceDragged.X;
                    }
                }
            }
            else if (slotArrangementType == SlotArrangementType.vertical)
            {
                if (-1 == startingDragBoundary || -1 == endingDragBoundary)
                {
                    newTransform.Y += distanceDragged.Y;
                }
                else
                {
                    var newYTop = newTransform.Y + distanceDragged.Y;
                    var newYBot = newTransform.Y + distanceDragged.Y + draggableGrid.Height;

                    if (newYTop < startingDragBoundary)
                    {
                        newTransform.Y = startingDragBoundary;
                    }
                    else if (newYBot > endingDragBoundary)
                    {
                        newTransform.Y = endingDragBoundary - draggableGrid.Height;
                    }
                    else
                    {
                        newTransform.Y += distanceDragged.Y;
                    }
                }
            }
            else if (slotArrangementType == SlotArrangementType.gridHorizontalScroll)
            {
                // Grid types clamp when either boundary is set, and their cross axis always moves
                // freely.
                if (-1 != startingDragBoundary || -1 != endingDragBoundary)
                {
                    var newXLeft = newTransform.X + distanceDragged.X;
                    var newXRight = newTransform.X + distanceDragged.X + currentSlotWidth;

                    if (newXLeft < startingDragBoundary)
                    {
                        newTransform.X = startingDragBoundary;
                    }
                    else if (newXRight > endingDragBoundary)
                    {
                        newTransform.X = endingDragBoundary - currentSlotWidth;
                    }
                    else
                    {
                        newTransform.X += distanceDragged.X;
                    }
                }
                else
                {
                    newTransform.X += distanceDragged.X;
                }

                newTransform.Y += distanceDragged.Y;
            }
            else if (slotArrangementType == SlotArrangementType.gridVerticalScroll)
            {
                if (-1 != startingDragBoundary || -1 != endingDragBoundary)
                {
                    var newYTop = newTransform.Y + distanceDragged.Y;
                    var newYBot = newTransform.Y + distanceDragged.Y + currentSlotHeight;

                    if (newYTop < startingDragBoundary)
                    {
                        newTransform.Y = startingDragBoundary;
                    }
                    else if (newYBot > endingDragBoundary)
                    {
                        newTransform.Y = endingDragBoundary - currentSlotHeight;
                    }
                    else
                    {
                        newTransform.Y += distanceDragged.Y;
                    }
                }
                else
                {
                    newTransform.Y += distanceDragged.Y;
                }

                newTransform.X += distanceDragged.X;
            }
            
            draggableGrid.RenderTransform = newTransform;

            Rect draggedViewFrame = new Rect(newTransform.X, newTransform.Y, draggableGrid.Width, draggableGrid.Height);
            
            // When auto-scrolling, the viewport follows the dragged view.
            if (edgeDragAutoScrollIsActive)
            {
                scrollContentViewIfChildViewObscured(draggedViewFrame);
            }
            
            int newIndex = getIndexOfHoveredSlot(getCenterPointOfRect(draggedViewFrame), draggedViewFrame, draggableGrid.slotID);
            if (newIndex != SAMPositionManager.notWithinSlotIdentifier)
            {
                if (newIndex != slotID)
                {
                    //if they are multiselecting, we want to reorder the sibling group, but leave the non-selected views animating when autoPositionSibingType == .duringDragDropBeforeOrAfter instead
                    if (editSelectedSlotIDs.Count > 1)
                    {
                        // A non-contiguous multi-selection is first packed together rather than
                        // reordering the dragged view alone.
                        makeSelectionGroupContiguous(slotID, newIndex);
                        return;
                    }
                    
                    //NOTE: For .setSlotPositionByUser, .setSlotPosition and .none AutoPositionSiblingTypes, we still want
                    //to do actual repositioning now, so that the app remains visually responsive
                    //Also, we want the dragged view to animate and its addition to be recorded now because the editState at get call back is .inProcess
                    //
                    //Conversely, for the .swapBinToSelectionWithMouse type, we wait to animate,
                    //until the mouseUp event to ensure a snappier feel while dragging provided by leaving
                    //the views stationary until the drop event that sets them in place
                    //
                    //NOTE: bin reorder or shelf move change set to draggedViewLastHadLocation + 1 each move - this gets the correct amount for an abolute characterization of the number of spaces that were moved for this one view for this one drag, and pairs well with the bin animation manouver at the given index

                    editTargetedSlotChangedPosition = true;
                    moveSlot(slotID, newIndex, true);
                }
            }
        }

        //NOTE: I noticed the intialMove call of minus minus during group edit, but it dsoesn't seem to do any harm
        private void processEditSelectionGroupMoveRequestWithDragDelta(Point dragDelta)
        {
            if (editSelectedSlotIDs.Count <= 1)
            {
                System.Console.WriteLine("!!!SAMPositionManager.processEditSelectionGroupMoveRequestWithDragDelta: Logic Error. There is no selection group!!!");
            }

            //the viewDidMove method of the delegate has queried and ahs updated the bins from their positions on the bin layout, so we dont' have to worry about coherence of double selects for bins that are dragged by multi-selection group grab

            //long drag routine
            if (slotArrangementType == SlotArrangementType.vertical)
            {
                foreach (int slotID in editSelectedSlotIDs)
                {
                    SAMDraggableGrid draggableGrid = views[slotID];
                    var currentFrame = draggableGrid.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(draggableGrid));
                    TranslateTransform newTransform = new TranslateTransform();
                    newTransform.X = currentFrame.X;
                    newTransform.Y = currentFrame.Y;
                    newTransform.Y += dragDelta.Y;
                    draggableGrid.RenderTransform = newTransform;
                }

                //dragged down
                if (dragDelta.Y > 0)
                {
                    // A downward drag is hit-tested with the group's last member and an upward
                    // drag with its first, so the leading edge drives the reorder.
                    SAMDraggableGrid vertDraggableGrid = views[editSelectedSlotIDs[editSelectedSlotIDs.Count - 1]];
					
					//NOTE: I noticed down here that this call appears in a similar method in pactBinLayout, below a re-assignment of this value to the topLeft in a localVariable. This call uses a bin's bottom left corner to detemrine the bin it is hovering over, and I think this was a refactor to key the calc against the max bins location point rather than its topLeft.
                    var viewFrame = vertDraggableGrid.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(vertDraggableGrid));
                    int newIndex = getIndexOfHoveredSlot(getCenterPointOfRect(viewFrame), viewFrame, vertDraggableGrid.slotID);
                    if (newIndex != SAMPositionManager.notWithinSlotIdentifier)
                    {
                        if (newIndex != vertDraggableGrid.slotID)
                        {
                            //if this prevents any slot from being dragged to first location when first slot is part of group, because it forces the shift to below the removed bin
                            if (0 == editSelectedSlotIDs[0] && newIndex < editSelectedSlotIDs[editSelectedSlotIDs.Count - 1])
                            {
                                // While the group starts at slot 0, a downward target above its
                                // last member is ignored.
                                return;
                            }
                            moveSelectionGroupToSlotID(newIndex);
                        }
                    }
                }
                else if (dragDelta.Y < 0)
                {
                    SAMDraggableGrid vertDraggableGrid = views[editSelectedSlotIDs[0]];
                    var viewFrame = vertDraggableGrid.TransformToVisual(contentCanvas).TransformBounds(LayoutInformation.GetLayoutSlot(vertDraggableGrid));
                    int newIndex = getIndexOfHoveredSlot(getCenterPointOfRect(viewFrame), viewFrame, vertDraggableGrid.slotID);
                    if (newIndex != SAMPositionManager.notWithinSlotIdentifier)
                    {
                        if (newIndex != vertDraggableGrid.slotID)
                        {	
                            //if this prevents any slot from being dragged to first location when first slot is part of group, because it forces the shift to below the removed bin
                            if (views.Count - 1 == editSelectedSlotIDs[editSelectedSlotIDs.Count - 1] && newIndex > editSelectedSlotIDs[0])
                            {
                                // While the group ends at the last view, an upward target below
                                // its first member is ignored.
                                return;
                            }
                            moveSelectionGroupToSlotID(newIndex);
                        }
                    }
                }
                
                if (edgeDragAutoScrollIsActive)
                {
                    var viewFrame = getSelectionGroupRect();
                    scrollContentViewIfChildViewObscured(viewFrame);
                }
            }
            else
            {
                System.Console.WriteLine("!!!Moving a selection group is only supported for SlotArrangementType.vertical!!!");
            }
        }

        //moves a contiguous selection group so that it covers the target slot, shifting the displaced views to the vacated side
        private void moveSelectionGroupToSlotID(int targetSlotID)
        {
            if (editSelectedSlotIDs.Count <= 1)
            {
                System.Console.WriteLine("!!!SAMPositionManager.moveSelectionGroupToSlotID: Logic Error: there is no multi-selection group!!!");
                return;
            }

            if (isAutoMutatingSubtype() || slotArrangementType != SlotArrangementType.vertical)
            {
                System.Console.WriteLine("!!!SAMPositionManager.moveSelectionGroupToSlotID: reorder of Edit Selection Groups is implemented only for vertical one-dimensional management types. Skipping processing!!!");
                return;
            }

            if (!selectionGroupIsContiguous)
            {
                System.Console.WriteLine("!!!SAMPositionManager.moveSelectionGroupToSlotID: Logic Error: cannot move a non-contiguous selection group!!!");
                return;
            }

            List<(int, Dictionary<string, string>)> preMoveSelections = getSelectionGroupData();
            if (preMoveSelections == null)
            {
                return;
            }

            List<(int, Dictionary<string, string>)> postMoveSelections = new List<(int, Dictionary<string, string>)>();

            //determine the direction of travel, and where the group should land
            bool movingDown;
            int destinationSlotID = targetSlotID;
            // On the first group move, the direction is judged against the group's first member.
            // After that it is judged against the previous target, and lastGroupEditTargetSlotID
            // keeps that value between calls.
            if (lastGroupEditTargetSlotID == -1)
            {
                movingDown = targetSlotID > editSelectedSlotIDs[0];
                lastGroupEditTargetSlotID = targetSlotID;
            }
            else
            {
                movingDown = targetSlotID > lastGroupEditTargetSlotID;
                lastGroupEditTargetSlotID = targetSlotID;

                //a target inside the group means we step just past the group's edge in the direction of travel
                if (editSelectedSlotIDs.Contains(targetSlotID))
                {
                    if (movingDown)
                    {
                        destinationSlotID = editSelectedSlotIDs[editSelectedSlotIDs.Count - 1] + 1;
                    }
                    else
                    {
                        destinationSlotID = editSelectedSlotIDs[0] - 1;
                    }
                }
            }

            // If the destination lies before slot 0 or after the last view, the group is left
            // where it is and nothing is reported.
            if (destinationSlotID >= views.Count || destinationSlotID < 0)
            {
                return;
            }

            // The group moves down, and each view just below it is pulled one at a time into the
            // slot the group's top has vacated. For example, with group [2,3] and destination 5,
            // view 4 goes to slot 2 and view 5 to slot 3, giving the group [4,5].
            if (destinationSlotID > editSelectedSlotIDs[0])
            {
                //the views below the group are moved up above it, one by one
                int shift = destinationSlotID - editSelectedSlotIDs[editSelectedSlotIDs.Count - 1];
                int vacatedSlotID = editSelectedSlotIDs[0];
                int displacedSlotID = editSelectedSlotIDs[editSelectedSlotIDs.Count - 1] + 1;

                // Each pass saves the displaced view, slides the views between it and the vacated
                // slot up one index, then drops the saved view into the vacated slot. This keeps
                // the displaced views in their original order.
                while (displacedSlotID <= destinationSlotID)
                {
                    SAMDraggableGrid displacedView = views[displacedSlotID];
                    for (int i = displacedSlotID; i > vacatedSlotID; i--)
                    {
                        views[i] = views[i - 1];
                        views[i].slotID = views[i].slotID + 1;
                    }

                    views[vacatedSlotID] = displacedView;
                    views[vacatedSlotID].slotID = vacatedSlotID;
                    // Only the displaced siblings are animated here. The group's own views follow
                    // the drag offsets applied in
                    // processEditSelectionGroupMoveRequestWithDragDelta.
                    animateChild(displacedView, slots[vacatedSlotID], animationDurSiblingAutoPositionDuringDrag);

                    displacedSlotID++;
                    vacatedSlotID++;
                }

                // The edit target and every member keep the same offset within the group, so all
                // of them shift by the same amount.
                editTargetedSlotID += shift;
                for (int i = 0; i < editSelectedSlotIDs.Count; i++)
                {
                    editSelectedSlotIDs[i] = editSelectedSlotIDs[i] + shift;
                    postMoveSelections.Add((editSelectedSlotIDs[i], views[editSelectedSlotIDs[i]].propertyDict));
                }
            }
            else
            {
                //the views above the group are moved down below it, one by one
                int shift = editSelectedSlotIDs[0] - destinationSlotID;
                int vacatedSlotID = editSelectedSlotIDs[editSelectedSlotIDs.Count - 1];
                int displacedSlotID = editSelectedSlotIDs[0] - 1;

                while (displacedSlotID >= destinationSlotID)
                {
                    SAMDraggableGrid displacedView = views[displacedSlotID];
                    for (int i = displacedSlotID; i < vacatedSlotID; i++)
                    {
                        views[i] = views[i + 1];
                        views[i].slotID = views[i].slotID - 1;
                    }

                    views[vacatedSlotID] = displacedView;
                    views[vacatedSlotID].slotID = vacatedSlotID;
                    animateChild(displacedView, slots[vacatedSlotID], animationDurSiblingAutoPositionDuringDrag);

                    displacedSlotID--;
                    vacatedSlotID--;
                }

                editTargetedSlotID -= shift;
                for (int i = 0; i < editSelectedSlotIDs.Count; i++)
                {
                    editSelectedSlotIDs[i] = editSelectedSlotIDs[i] - shift;
                    postMoveSelections.Add((editSelectedSlotIDs[i], views[editSelectedSlotIDs[i]].propertyDict));
                }
            }

            // The client is told about every intermediate step as inProcess. The completed report
            // comes from endEditingOnChildWithSlotID.
            reorderManagementInterface.childSelectionGroupMoved(preMoveSelections, postMoveSelections, preReorderActiveItemSlotID, SlotEditState.inProcess);
        }
        
        /// <summary>
        /// Packs a scattered edit selection into a run of adjacent slots. Non-members caught
        /// between members are moved out one by one with moveSlot, and editSelectedSlotIDs is
        /// adjusted by hand after each move.
        /// </summary>
        public void makeSelectionGroupContiguous(int draggedSlotID, int newLocation)
        {
            if (editSelectedSlotIDs.Count <= 1)
            {
                System.Console.WriteLine("!!!SAMPositionManager.processSelectionGroupPreMove: Logic Error: there is no multi-selection group!!!");
                return;
            }

            if (isAutoMutatingSubtype() || slotArrangementType != SlotArrangementType.vertical)
            {
                System.Console.WriteLine("!!!SAMPositionManager.processSelectionGroupPreMove: reorder of Edit Selection Groups is implemented only for vertical one-dimensional management types. Skipping processing!!!");
                return;
            }

            if (selectionGroupIsContiguous)
            {
                System.Console.WriteLine("!!!SAMPositionManager.processSelectionGroupPreMove: Logic Error: the multi-selection group is already contiguous!!!");
                return;
            }
            
            int groupEditTargetSlotIndex = getEditSelectedSlotIndexForSelectionGroup();
            if (groupEditTargetSlotIndex >= 0)
            {
                DragDirectionY dragDirection;
                if (draggedSlotID > newLocation)
                {
                    dragDirection = DragDirectionY.up;
                }
                else
                {
                    dragDirection = DragDirectionY.down;
                }

                //selection group length is the end - start + 1
                int selectionGroupLength = 1 + (editSelectedSlotIDs[editSelectedSlotIDs.Count - 1] - editSelectedSlotIDs[0]);

                // When dragging up, members pack toward the first member. For example, [2,5]
                // becomes [2,3], with the former views 3 and 4 moved to slots 4 and 5.
                if (dragDirection == DragDirectionY.up)
                {
                    //IE, two of these, in the middle, we want to replace with a third highly visualy one two more below, so after one mode, it will be looped two back to again the second
                    int i = 1;
                    // The scan walks downward from just above the last member. Each non-member
                    // found is moved into the last member's slot, and the members passed so far
                    // shift down by one.
                    int slotToMove = editSelectedSlotIDs[editSelectedSlotIDs.Count - 1] - 1;

                    int internalSelCount = 1;
                    while(i < selectionGroupLength)
                    {
                        //NOTE: we want the first item that isn't a part of the sibling group
                        if (!editSelectedSlotIDs.Contains(views[slotToMove].slotID))
                        {
                            // internalSelCount counts the members already passed. Only that many
                            // entries at the end of editSelectedSlotIDs moved when the non-member
                            // was pushed past them, so only those are decremented.
                            int indexToIncrement = editSelectedSlotIDs.Count - 1;  //decrement the index at each slot ID we move - actually - increment as we move from higher to lower index
                            moveSlot(slotToMove, editSelectedSlotIDs[editSelectedSlotIDs.Count - 1], true);  //because we will be moving each exclusively to the last location that we have as a still in the group index
                        
                            //simply adjust each slotID after the moveSlot call up one, but this excludes the selectionGroup index that has been moved, so we account for this by lopping off the selectionGroup length we started with. It is very simple.
                            for(int j = 0; j < internalSelCount; j++)
                            {
                                editSelectedSlotIDs[indexToIncrement] = editSelectedSlotIDs[indexToIncrement] - 1;  //increment the slot ID
                                indexToIncrement--;  //decrement the index we are using in the edit selectionGroup array
                            }
                        
                            //again, this doens't cause any harm, but as our guide for the user, we set the last one as the selected item after all is said and done
                            editTargetedSlotID = editSelectedSlotIDs[groupEditTargetSlotIndex];
                        }
                        else
                        {
                            internalSelCount++;  //if we have to skip because the view is already in the catSelection group, we need to strip this off the next move as we go each time an item is added
                        }
                        slotToMove--;
                        i++;
                    }
                }
                else if (dragDirection == DragDirectionY.down)
                {
                    //again, just two in the middle, increment clockwise by one, but just one is needed
                    int i = 1;
                    int slotToMove = editSelectedSlotIDs[0] + 1;

                    int internalSelCount = 1;
                    while(i < selectionGroupLength)
                    {
                        //we want the first item that isn't a part of the sibling group
                        if (!editSelectedSlotIDs.Contains(views[slotToMove].slotID))
                        {
                            int indexToIncrement = 0;  //we are going in the opposite direction, because we want them in their same order, just in an adjacent slot
                            moveSlot(slotToMove, editSelectedSlotIDs[0], true);  //because we will be moving each exclusively to the last location that we have as a still in the group index
                        
                            //simply adjust each slotID after the moveSlot call up one, but this excludes the selectionGroup index that has been moved, so we account for this by lopping off the selectionGroup length we started with. It is very simple.
                            for(int j = 0; j < internalSelCount; j++)
                            {
                                editSelectedSlotIDs[indexToIncrement] = editSelectedSlotIDs[indexToIncrement] + 1;  //incrememt up
                                indexToIncrement++;  //increment as we move up (same direction as the move we are executing)
                            }
                        
                            //this isn't strictly necessary because the view is hidden from the user, but it does enforce coherence of the currentlyDraggingViewIndex with the mover, if we would call the endMoveUser method from within this method
                            editTargetedSlotID = editSelectedSlotIDs[groupEditTargetSlotIndex];
                        }
                        else
                        {
                            internalSelCount++;  //if we have to skip because the view is already in the catSelection group, we need to strip this off the next move as we go each time an item is added
                        }
                        slotToMove++;
                        i++;
                    }
                }

                //animate views back into their new hihger order contiguous group positions
                nonContiguousEditSelectionGroupIsCollapsing = true;
                // nonContiguousEditSelectionGroupIsCollapsing must be true before these animations
                // run. Their completion handlers count down collapsingEditSelectionGroupIDs, and
                // the last one to finish turns on groupEditIsInProcess.
                recalcSlots();
                selectionGroupIsContiguous = true;
                
                //just packaging into cachable selection dictionaries
                List<(int, Dictionary<string, string>)> postReorderSelections = new List<(int, Dictionary<string, string>)>();
                // The IDs are queued after the animations have started. Completion handlers run
                // later on the dispatcher, so the list is already full when they fire.
                foreach (int slotID in editSelectedSlotIDs)
                {
                    collapsingEditSelectionGroupIDs.Add(slotID);
                    postReorderSelections.Add((slotID, views[slotID].propertyDict));
                }

                reorderManagementInterface.childSelectionGroupCompacted(preReorderEditSelectionData, postReorderSelections);
            }
            else
            {
                System.Console.WriteLine("!!!SAMPositionManager.makeSelectionGroupContiguousWithSlotStartingAt: Logic Error. This method should only be called when the this.editTargetedSlotID is part of the selection group!!!");
            }
        }
        #endregion

        /// <summary>
        /// Rotates views so that the view at startIndex ends up at newIndex, renumbering slotIDs on
        /// the way. It returns false for invalid or equal indexes and makes no change in that case.
        /// </summary>
        public bool moveSlot(int startIndex, int newIndex, bool isUserTriggered)
        {
            if (!childSlotIDIsValid(startIndex) || !childSlotIDIsValid(newIndex))
            {
                System.Console.WriteLine("!!!SAMPositionManagerViewController.moveSlot: invalid input slot ID!!!");
                return false;
            }

            if (startIndex == newIndex)
            {
                return false;
            }
        
            // The moved view is held aside while the views in between shift one place toward
            // startIndex.
            SAMDraggableGrid draggableGrid = views[startIndex];

            //positionViews

            //NOTE: here i found a situation where they point could swap itself in as the only active edit cell, and the postMove method would inadvertetly nil out the edit because the ptr was != the active, instead of begginning a new active or active if active were present
            if (newIndex < startIndex)
            {
                //shift all between the new and old to higher values
                for (int i = startIndex; i > newIndex; i--)
                {
                    // The shifted views keep slotID equal to their list index, because each one
                    // was exactly one index lower before the shift.
                    views[i] = views[i - 1];

                    views[i].slotID = views[i].slotID + 1;
                }
                
                //compute and move the view to the new index
                views[newIndex] = draggableGrid;

                //update the slots stored value for the dropped view
                views[newIndex].slotID = newIndex;

                //recalc all of the slots positions for the data within the views
                recalcSlots(false);

                //animate the views to their positions not already in position from calc
                TimeSpan extraDuration = TimeSpan.FromSeconds(0.0);
                // Each later sibling's animation runs animationDurIncreaseValue longer. With 0.23
                // s and 0.01 s, the siblings take 0.23, 0.24, 0.25 s and so on.
                for (int i = startIndex; i > newIndex; i--)
                {
                    //add bins one by one for each view, so they will animate only after its previous son has been positioned
                    animateChild(views[i], slots[i], animationDurSiblingAutoPositionDuringDrag + extraDuration);
                    
                    //account for iteration index by one
                    extraDuration += animationDurIncreaseValue;
                }

                //NOTE: I have flattened all of this into if-else in order to ensure that we cannot somehow incorrectly execute otherwise harmless nested if logic then restore selection on an edit selection
            }
            else
            {
                //shift all between the new and old to lower values
                for (int i = startIndex; i < newIndex; i++)
                {
                    views[i] = views[i + 1];
                    
                    views[i].slotID = views[i].slotID - 1;
                }
                
                //compute and move the view to the new index
                views[newIndex] = draggableGrid;

                //update the slots stored value for the dropped view
                views[newIndex].slotID = newIndex;

                //recalc all of the slots positions for the data within the views
                recalcSlots(false);

                //animate the views to their positions not already in position from calc
                TimeSpan extraDuration = TimeSpan.FromSeconds(0.0);
                for (int i = startIndex; i < newIndex; i++)
                {
                    //add bins one by one for each view, so they will animate only after its previous son has been positioned
                    animateChild(views[i], slots[i], animationDurSiblingAutoPositionDuringDrag + extraDuration);
                    
                    //account for iteration index by one
                    extraDuration += animationDurIncreaseValue;
                }
            }
            
            // When nothing is cached, both IDs are sent as notWithinSlotIdentifier (-2).
            int activeSlotIDToTransmit = SAMPositionManager.notWithinSlotIdentifier;
            int preReorderActiveItemSlotIDToTransmit = SAMPositionManager.notWithinSlotIdentifier;


            if (preReorderActiveItemSlotID >= 0)
            {
                activeSlotIDToTransmit = preReorderActiveItemSlotID;
            }
            
            if (preReorderEditSelectionData.Count == 1)
            {
                preReorderActiveItemSlotIDToTransmit = preReorderEditSelectionData[0].Item1;
            }

            // During an edit the dragged view follows the pointer, so it is not animated. Its slot
            // ID, drop-location hints and drag boundaries move with it.
            if (isInEditMode)
            {
                editTargetedSlotID = newIndex;
                
                if (isUserTriggered)
                {
                    //do not transmit reorders of single items if they are currently part of a non contiguous edit selection group
                    if (1 >= editSelectedSlotIDs.Count || selectionGroupIsContiguous)
                    {
                        //NOTE: this message gets refired according to client logic governing the value of dataChanged and processChild (the independent reorder from the rest of the group), so we have separated that implementation in editSelectionGroups containers
                        reorderManagementInterface.childWithPropertyDict(views[newIndex].propertyDict, startIndex, newIndex, activeSlotIDToTransmit, preReorderActiveItemSlotIDToTransmit, SlotEditState.inProcess);
                    }
                }

                updateDropLocationViewVisibilityStatesForSlotID(newIndex);
                setDragBoundariesForDraggingChildWithSlotID(newIndex);
                
                //update the edit selection index when we are in single edit mode
                if (1 == editSelectedSlotIDs.Count)
                {
                    editSelectedSlotIDs[0] = newIndex;
                }
            }
            else
            {
                // Outside an edit (for example moveSlotToAlternateLocationWithStartingSlotID), the
                // moved view is animated itself and the reorder is reported at once as completed.
                animateChild(draggableGrid, slots[newIndex], animationDurViewPositionOnDragEnd);

                if (isUserTriggered && reorderManagementInterface != null)
                {
                    reorderManagementInterface.childWithPropertyDict(views[newIndex].propertyDict, startIndex, newIndex, activeSlotIDToTransmit, preReorderActiveItemSlotIDToTransmit, SlotEditState.completed);
                }
            }

            return true;
        }



        #region - Slot Calc

        /// <summary>
        /// One-dimensional layouts size the canvas to the last slot plus the right and bottom
        /// margins. Grids use the greatest row and column locations plus one slot.
        /// </summary>
        private void sizeContentCanvasForCurrentSlots()
        {
            if (slots.Count > 0)
            {
                double newWidth = 0;
                double newHeight = 0;

                //same as idx of oneSlotPastLastSlot in conditional calls
                if (slotArrangementType == SlotArrangementType.horizontal || slotArrangementType == SlotArrangementType.vertical)
                {
                    Rect lastSlot = slots[slots.Count - 1];
                    newWidth = lastSlot.X + lastSlot.Width + currentRightMargin;
                    newHeight = lastSlot.Y + lastSlot.Height + currentBottomMargin;
                }
                else
                {
                    newWidth = greatestColumnLocation + currentSlotWidth + currentRightMargin;
                    newHeight = greatestRowLocation + currentSlotHeight + currentBottomMargin;
                }

                contentCanvas.Width = newWidth;
                contentCanvas.Height = newHeight;
                // contentCanvasLogicalHeight decides in calcLogicalScrollViewWidth whether the
                // vertical scroll bar width is subtracted.
                contentCanvasLogicalHeight = newHeight;

                //NOTE: we trigger a new drawing call so that the connector line is always up to date, even if we update because we are in group edit mode
                drawConnectorLine();
            }
        }
        #endregion

        #region - Grid Row And Column Calc
        private void calcRowLocations()
        {
            if (0 == pageRowCount)
            {
                return;
            }

            //reset the rowLocations array
            if (rowLocations != null)
            {
                rowLocations.RemoveAll(removeAllDoublesPredicateMethod);
            }
            else
            {
                rowLocations = new List<double>();
            }

            for (int i = 0; i < pageRowCount; i++)
            {
                double rowLocation;

                if (i == 0)
                {
                    rowLocation = currentTopMargin;
                }
                else
                {
                    // Rows are evenly spaced. For example, a top margin of 20, a slot height of 80
                    // and a gap of 10 give 20, 110, 200.
                    rowLocation = rowLocations[rowLocations.Count - 1] + currentSlotHeight + currentGapBetweenSlotsY;
                }

                rowLocations.Add(rowLocation);
            }
        }

        private void calcColumnLocations()
        {
            if (0 == pageColumnCount)
            {
                return;
            }
            
            //reset the rowLocations array
            if (columnLocations != null)
            {
                columnLocations.RemoveAll(removeAllDoublesPredicateMethod);
            }
            else
            {
                columnLocations = new List<double>();
            }

            //NOTE: this case sets its own space in the below conditional, so we shouldn't go through the regular procedure
            if (centerRowsOrColumnsInNonScrollDimension && !scrollsHorizontally())
            {
                // One centered column sits in the middle of the space between the margins. For
                // example, a width of 400, margins 20 and 20 and a slot 100 wide give 20 + 180 -
                // 50 = 150.
                if (pageColumnCount == 1)
                {
                    //the size of the view, minus the left and right margins
                    double spaceAfterMargins = scrollViewLogicalWidth - (currentLeftMargin + currentRightMargin);

                    //this ensures that the center of the slot lies exactly on the center of the space between the margins, because (the textspace - the slot size to get just the empty space, divided by the space that that takes up on both left and right sides is the amount of a single size to add to the margin), because the margins also count as room (and one slot must accompany, and be centered on the available space)
                    columnLocations.Add(currentLeftMargin + ((spaceAfterMargins / 2.0) - (currentSlotWidth / 2.0)));
                }
                else if (pageColumnCount == 2)
                {
                    //the size of the view, minus the left and right margins
                    double spaceAfterMargins = scrollViewLogicalWidth - (currentLeftMargin + currentRightMargin);

                    //because we have to use the space for the extra slot (multipliying its width with negative and the 2.0 as the column count, and then the two margins to get the correct space, we remove that to get the correct space), so we just need one column width for the three spaces, (instead of the two we had when there was just one slot)
                    double spaceToSplitForGaps = spaceAfterMargins - 2.0 * currentSlotWidth;
                    // For example, a space of 360 with two slots 100 wide leaves 160, split into
                    // thirds of 53.33, giving columns at 73.33 and 226.67.
                    double gapToAdd = spaceToSplitForGaps / 3.0;  //because we the empty space can be split into three - between the left margin and the first slot, between the first and second slot, and between the second slot and the right margin
                    columnLocations.Add(currentLeftMargin + gapToAdd);
                    columnLocations.Add(columnLocations[0] + currentSlotWidth + gapToAdd);
                }
                else
                {
                    //the size of the view, minus the left and right margins
                    double spaceAfterMargins = scrollViewLogicalWidth - (currentLeftMargin + currentRightMargin);

                    int numSlotsToAvoidFirstAndLastCols = pageColumnCount - 2;
                    // With three or more columns the outer columns touch the margins and the gaps
                    // share the rest. For example, a space of 360 with 3 slots 100 wide gives a
                    // gap of 30 and columns at 20, 150, 280.
                    double gapToAdd = (spaceAfterMargins - pageColumnCount * currentSlotWidth) / (numSlotsToAvoidFirstAndLastCols + 1);
                    
                    double workingLocationX = currentLeftMargin;
                    for (int i = 0; i < pageColumnCount; i++)
                    {
                        columnLocations.Add(workingLocationX);
                        workingLocationX = workingLocationX + currentSlotWidth + gapToAdd;
                    }
                }
            }
            else
            {
                for (int i = 0; i < pageColumnCount; i++)
                {
                    double columnLocation;

                    if (i == 0)
                    {
                        columnLocation = currentLeftMargin;
                    }
                    else
                    {
                        columnLocation = columnLocations[columnLocations.Count - 1] + currentSlotWidth + currentGapBetweenSlotsX;
                    }

                    columnLocations.Add(columnLocation);
                }
            }
        }
        

        private void decrementRowCount()
        {
            // Counts change only when more than one location exists, so a single row or column is
            // never changed here.
            if (rowLocations.Count > 1)
            {
                pageRowCountAccessor--;
                calcRowLocations();
                recalcSlots();
                sizeContentCanvasForCurrentSlots();
            }
        }

        private void incrementRowCount()
        {
            //once we have rows set for a layout, we can only ever want to use one column
            if (rowLocations.Count > 1)
            {
                pageRowCountAccessor += 1;
                calcRowLocations();
                recalcSlots();
                sizeContentCanvasForCurrentSlots();
            }
        }

        private void decrementColumnCount()
        {
            if (columnLocations.Count > 1)
            {
                pageColumnCountAccessor--;
                calcColumnLocations();
                recalcSlots();
                sizeContentCanvasForCurrentSlots();
            }
        }

        private void incrementColumnCount()
        {
            if (columnLocations.Count > 1)
            {
                pageColumnCountAccessor += 1;
                calcColumnLocations();
                recalcSlots();
                sizeContentCanvasForCurrentSlots();
            }
        }
        #endregion



        #region - Slot Management

        /// <summary>
        /// Shifts slot geometry one place toward the deleted index and animates each remaining view
        /// into it. The last rect is then dropped, so slots.Count matches views.Count again.
        /// </summary>
        private void removeSlotForDeletedChild(int deletedChildIndex)
        {
            //each remaining view after the deleted one takes over the slot before it
            for (int i = deletedChildIndex; i < slots.Count; i++)
            {
                if (i + 1 < slots.Count)
                {
                    SAMDraggableGrid movingView = views[i];
                    movingView.slotID = i;
                    swapSlotAtIndex(i, i + 1);
                    animateChild(movingView, slots[i], animationDurViewDeleted);
                }
            }

            //the now unused last slot is dropped
            Rect lastSlot = slots[slots.Count - 1];
            slots.Remove(lastSlot);
            sizeContentCanvasForCurrentSlots();
        }

        /// <summary>
        /// Exchanges two adjacent slots' sizes and puts the later one after the earlier. Slots of
        /// equal size are left untouched, so equal-size layouts keep their positions.
        /// </summary>
        private void swapSlotAtIndex(int swapStartIndex, int swapEndIndex)
        {
            if (swapEndIndex == swapStartIndex)
            {
                System.Console.WriteLine("!!!SAMPositionManager.swapSlotAtIndex called with equal indices!!!");
                return;
            }

            Rect startSlot = slots[swapStartIndex];
            Rect endSlot = slots[swapEndIndex];

            //slots of the same size keep their positions, so only differing sizes need to be exchanged and repositioned
            if (startSlot.Width != endSlot.Width || startSlot.Height != endSlot.Height)
            {
                Size startSize = startSlot.Size;
                startSlot.Size = endSlot.Size;
                endSlot.Size = startSize;

                if (scrollsHorizontally())
                {
                    if (swapStartIndex < swapEndIndex)
                    {
                        // For example, in a vertical layout, slot i at Y 20 with height 40 and
                        // slot i + 1 with height 80 and gap 10 become heights 80 and 40, with the
                        // second at Y 20 + 80 + 10 = 110.
                        endSlot.X = startSlot.X + startSlot.Width + currentGapBetweenSlotsX;
                    }
                    else
                    {
                        startSlot.X = endSlot.X + endSlot.Width + currentGapBetweenSlotsX;
                    }
                }
                else
                {
                    if (swapStartIndex < swapEndIndex)
                    {
                        endSlot.Y = startSlot.Y + startSlot.Height + currentGapBetweenSlotsY;
                    }
                    else
                    {
                        startSlot.Y = endSlot.Y + endSlot.Height + currentGapBetweenSlotsY;
                    }
                }
            }

            slots[swapStartIndex] = startSlot;
            slots[swapEndIndex] = endSlot;
        }

        private (Rect, int) firstSlotInNextColumnForSlotID(int slotID)
        {
            if (slotArrangementType != SlotArrangementType.gridHorizontalScroll
                    && slotArrangementType != SlotArrangementType.gridVerticalScroll)
            {
                System.Console.WriteLine("!!!SAMPositionManagerViewController.firstSlotInNextColumnForSlotID is only compatible with GridVerticalScroll and GridHorizontalScroll slot arrangement types!!!");
                return (Rect.Empty, -1);
            }
            
            if (!childSlotIDIsValid(slotID))
            {
                System.Console.WriteLine("!!!SAMPositionManagerViewController.firstSlotInNextColumnForSlotID was passed an invalid slotID!!!");
                return (Rect.Empty, -1);
            }

            // The last slot has no next column. The scan otherwise returns the first later slot
            // sitting on the first row.
            if (slotID == slots.Count - 1)
            {
                return (Rect.Empty, -1);
            }

            //the next view in a grid vertical scroll below y = 0.0 for all others is the first slot in the next column
            for (int i = slotID + 1; i < slots.Count; i++)
            {
                var frame = slots[i];
                if (frame.Y == rowLocations[0])
                {
                    return (frame, i);
                }
            }

            return (Rect.Empty, -1);
        }

        private (Rect, int) firstSlotInNextRowForSlotID(int slotID)
        {
            if (slotArrangementType != SlotArrangementType.gridHorizontalScroll
                    && slotArrangementType != SlotArrangementType.gridVerticalScroll)
            {
                System.Console.WriteLine("!!!SAMPositionManagerViewController.firstSlotInNextRowForSlotID is only compatible with GridVerticalScroll and GridHorizontalScroll slot arrangement types!!!");
                return (Rect.Empty, -1);
            }
            
            if (!childSlotIDIsValid(slotID))
            {
                System.Console.WriteLine("!!!SAMPositionManagerViewController.firstSlotInNextRowForSlotID was passed an invalid slotID!!!");
                return (Rect.Empty, -1);
            }

            if (slotID == slots.Count - 1)
            {
                return (Rect.Empty, -1);
            }

            //the next view in a grid vertical scroll below y = 0.0 for all others is the first slot in the next column
            for (int i = slotID + 1; i < slots.Count; i++)
            {
                var frame = slots[i];
                // The first later slot whose X exactly equals the first column location starts the
                // next row. Rect.Empty means there is none.
                if (frame.X == columnLocations[0])
                {
                    return (frame, i);
                }
            }

            return (Rect.Empty, -1);
        }

        /// <summary>
        /// Outer drop locations sit outside the first or last slot, offset by the drop grid's own
        /// gap. They are stretched across the slot by their extensions.
        /// </summary>
        private Rect getOuterDropLocationGridRect(bool isFirstDropLocationView, int childSlotID, SAMDropLocationGrid dropLocationGrid)
        {
            //we can nicely get the array length - 1 on the order of the number of bins we have
            double individualLocationX;
            double individualLocationY;
            if (isFirstDropLocationView)
            {
                if (viewsAreLaidOutHorizontally())
                {
                    individualLocationX = slots[0].X - dropLocationGrid.firstSlotGap - dropLocationGrid.widthOrHeight;
                    individualLocationY = (slots[0].Y - dropLocationGrid.topOrLeftExtension);
                }
                else
                {
                    individualLocationX = slots[0].X - dropLocationGrid.topOrLeftExtension;
                    individualLocationY = slots[0].Y - dropLocationGrid.firstSlotGap - dropLocationGrid.widthOrHeight;
                }
            }
            else
            {
                if (viewsAreLaidOutHorizontally())
                {
                    individualLocationX = slots[slots.Count - 1].X + slots[slots.Count - 1].Width + dropLocationGrid.lastSlotGap;
                    individualLocationY = (slots[slots.Count - 1].Y - dropLocationGrid.topOrLeftExtension);
                }
                else
                {
                    individualLocationX = slots[slots.Count - 1].X - dropLocationGrid.topOrLeftExtension;
                    individualLocationY = slots[slots.Count - 1].Y + slots[slots.Count - 1].Height + dropLocationGrid.lastSlotGap;
                }
            }

            double individualWidth;
            double individualHeight;
            if (viewsAreLaidOutHorizontally())
            {
                individualWidth = dropLocationGrid.widthOrHeight;
                individualHeight = slots[childSlotID].Height + dropLocationGrid.topOrLeftExtension + dropLocationGrid.bottomOrRightExtension;
            }
            else
            {
                individualWidth = slots[childSlotID].Width + dropLocationGrid.topOrLeftExtension + dropLocationGrid.bottomOrRightExtension;
                individualHeight = dropLocationGrid.widthOrHeight;
            }

            return new Rect(individualLocationX, individualLocationY, individualWidth, individualHeight);
        }

        private Rect getInnerDropLocationGridRect(int priorSlotIndex, SAMDropLocationGrid dropLocationGrid)
        {
            double individualLocationX;
            double individualLocationY;
            if (viewsAreLaidOutHorizontally())
            {
                // An inner drop location is centered in the gap after the prior slot. For example,
                // a slot at X 100 with width 80, gap 20 and drop width 10 gives X = 100 + 80 + 10
                // - 5 = 185.
                individualLocationX = slots[priorSlotIndex].X + slots[priorSlotIndex].Width + currentGapBetweenSlotsX / 2.0 - dropLocationGrid.widthOrHeight / 2.0;
                individualLocationY = slots[priorSlotIndex].Y - dropLocationGrid.topOrLeftExtension;
            }
            else
            {
                individualLocationX = slots[priorSlotIndex].X - dropLocationGrid.topOrLeftExtension;
                individualLocationY = slots[priorSlotIndex].Y + slots[priorSlotIndex].Height + currentGapBetweenSlotsY / 2.0 - dropLocationGrid.widthOrHeight / 2.0;
            }

            double individualWidth;
            double individualHeight;
            if (viewsAreLaidOutHorizontally())
            {
                individualWidth = dropLocationGrid.widthOrHeight;
                individualHeight = slots[priorSlotIndex].Height + dropLocationGrid.topOrLeftExtension + dropLocationGrid.bottomOrRightExtension;
            }
            else
            {
                individualWidth = slots[priorSlotIndex].Width + dropLocationGrid.topOrLeftExtension + dropLocationGrid.bottomOrRightExtension;
                individualHeight = dropLocationGrid.widthOrHeight;
            }
            
            return new Rect(individualLocationX, individualLocationY, individualWidth, individualHeight);
        }

        private bool createOuterDropLocationGrid(int childSlotID, bool isFirstDropLocationView)
        {
            if (reorderManagementInterface == null)
            {
                return false;
            }
            
            SAMDropLocationGrid dropLocationGrid = reorderManagementInterface.dropLocationViewForSlotNumber(childSlotID, viewsAreLaidOutHorizontally());
            
            if (dropLocationGrid != null)
            {
                //Drop Location View Init
                if (dropLocationViews == null)
                {
                    dropLocationViews = new List<SAMDropLocationGrid>();
                }
                dropLocationViews.Add(dropLocationGrid);
                contentCanvas.Children.Add(dropLocationGrid);
                
                //we position both the view and its drop cover at 0,0 because they have renderTransforms that we modify on user events
                Canvas.SetTop(dropLocationGrid, 0);
                Canvas.SetLeft(dropLocationGrid, 0);

                Rect dropLocationGridFrame = getOuterDropLocationGridRect(isFirstDropLocationView, childSlotID, dropLocationGrid);
                TranslateTransform dropLocationGridTransform = new TranslateTransform();
                dropLocationGridTransform.X = dropLocationGridFrame.X;
                dropLocationGridTransform.Y = dropLocationGridFrame.Y;
                dropLocationGrid.RenderTransform = dropLocationGridTransform;
                dropLocationGrid.Width = dropLocationGridFrame.Width;
                dropLocationGrid.Height = dropLocationGridFrame.Height;
                // New drop locations start hidden, and
                // updateDropLocationViewVisibilityStatesForSlotID shows them when an item is
                // selected.
                dropLocationGrid.hide(false);
                return true;
            }
            return false;
        }

        private bool createInnerDropLocationGrid(int childSlotID)
        {
            if (reorderManagementInterface == null)
            {
                return false;
            }
            
            SAMDropLocationGrid dropLocationGrid = reorderManagementInterface.dropLocationViewForSlotNumber(childSlotID, viewsAreLaidOutHorizontally());

            if (dropLocationGrid != null)
            {
                //Drop Location View Init
                if (dropLocationViews == null)
                {
                    dropLocationViews = new List<SAMDropLocationGrid>();
                }
                dropLocationViews.Add(dropLocationGrid);
                contentCanvas.Children.Add(dropLocationGrid);
                
                //we position both the view and its drop cover at 0,0 because they have renderTransforms that we modify on user events
                Canvas.SetTop(dropLocationGrid, 0);
                Canvas.SetLeft(dropLocationGrid, 0);

                Rect dropLocationGridFrame = getInnerDropLocationGridRect(childSlotID, dropLocationGrid);
                TranslateTransform dropLocationGridTransform = new TranslateTransform();
                dropLocationGridTransform.X = dropLocationGridFrame.X;
                dropLocationGridTransform.Y = dropLocationGridFrame.Y;
                dropLocationGrid.RenderTransform = dropLocationGridTransform;
                dropLocationGrid.Width = dropLocationGridFrame.Width;
                dropLocationGrid.Height = dropLocationGridFrame.Height;
                dropLocationGrid.hide(false);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Keeps one drop location per slot boundary at the slot positions. A change of layout axis
        /// rebuilds them all from the reorder interface rather than repositioning them.
        /// </summary>
        private void recalcDropLocationViews()
        {
            if (dropLocationViews.Count == 0)
            {
                return;
            }

            if (childLayoutDimensionChanged())
            {
                foreach (SAMDropLocationGrid dropLocationView in dropLocationViews)
                {
                    contentCanvas.Children.Remove(dropLocationView);
                }
                dropLocationViews.RemoveAll(removeAllDropLocationViewsPredicateMethod);

                //first outer, then each inner one after its prior slot (as manageChild makes them), then last outer, so the indexes match those below
                for (int i = 0; i < slots.Count; i++)
                {
                    if (i == 0)
                    {
                        createOuterDropLocationGrid(i, true);
                    }
                    else
                    {
                        createInnerDropLocationGrid(i - 1);
                    }
                }
                createOuterDropLocationGrid(slots.Count - 1, false);
                return;
            }

            // The expected invariant is slots.Count + 1 drop locations. A mismatch is only logged,
            // and whatever exists is still repositioned.
            if (dropLocationViews.Count != slots.Count + 1)
            {
                System.Console.WriteLine("!!! SAMPositionManagerViewController.recalcSlots: dropLocationView count is " + dropLocationViews.Count + ".It should be " + (slots.Count + 1) + " !!!");
            }

            for (int idx = 0; idx < dropLocationViews.Count; idx++)
            {
                Rect dropLocationGridFrame;

                if (idx == 0)
                {
                    dropLocationGridFrame = getOuterDropLocationGridRect(true, idx, dropLocationViews[idx]);
                }
                else if (idx == dropLocationViews.Count - 1)
                {
                    dropLocationGridFrame = getOuterDropLocationGridRect(false, views.Count - 1, dropLocationViews[idx]);
                }
                else
                {
                    dropLocationGridFrame = getInnerDropLocationGridRect(idx - 1, dropLocationViews[idx]);
                }

                TranslateTransform dropLocationGridTransform = new TranslateTransform();
                dropLocationGridTransform.X = dropLocationGridFrame.X;
                dropLocationGridTransform.Y = dropLocationGridFrame.Y;
                dropLocationViews[idx].RenderTransform = dropLocationGridTransform;
                dropLocationViews[idx].Width = dropLocationGridFrame.Width;
                dropLocationViews[idx].Height = dropLocationGridFrame.Height;
            }
        }

        private static bool removeAllDropLocationViewsPredicateMethod(SAMDropLocationGrid dropLocationGrid) { return true; }
        
        /// <summary>
        /// The size along the drag axis comes from the view's current size, or else its minimum,
        /// but only if it lies within the slot min/max. The cross-axis size comes from the scroll
        /// view or the max slot size.
        /// </summary>
        private Size sizeForNewSlot(int associatedChildSlotID, SAMDraggableGrid draggableGrid)
        {
            double slotDesiredHeightOrWidthToCompare;
            if (slotArrangementType == SlotArrangementType.horizontal)
            {
                slotDesiredHeightOrWidthToCompare = currentSlotWidth; //default
                
                //check to see if we can pull an explicit height from the content of the current item
                SAMDraggableGrid viewTarget = null;
                if (SAMPositionManager.notWithinSlotIdentifier != associatedChildSlotID)
                {
                    viewTarget = views[associatedChildSlotID];
                }
                else if (draggableGrid != null)
                {
                    viewTarget = draggableGrid;
                }
                
                if (viewTarget != null)
                {
                    if (-1.0 != viewTarget.currentHeightOrWidth)
                    {
                        if (viewTarget.currentHeightOrWidth >= minSlotWidth && viewTarget.currentHeightOrWidth <= maxSlotWidth)
                        {
                            slotDesiredHeightOrWidthToCompare = viewTarget.currentHeightOrWidth;
                        }
                    }
                    else if (-1.0 != viewTarget.minHeightOrWidth && viewTarget.minHeightOrWidth >= minSlotWidth && viewTarget.minHeightOrWidth <= maxSlotWidth)
                    {
                        slotDesiredHeightOrWidthToCompare = viewTarget.minHeightOrWidth;
                    }
                }
            }
            else
            {
                slotDesiredHeightOrWidthToCompare = currentSlotHeight; //default
                
                //check to see if we can pull an explicit height from the content of the current item
                SAMDraggableGrid viewTarget = null;
                if (SAMPositionManager.notWithinSlotIdentifier != associatedChildSlotID)
                {
                    viewTarget = views[associatedChildSlotID];
                }
                else if (draggableGrid != null)
                {
                    viewTarget = draggableGrid;
                }
                
                if (viewTarget != null)
                {
                    if (-1.0 != viewTarget.currentHeightOrWidth)
                    {
                        //NOTE: this guard statement is for error prevention. It is rare that we want to show something outside of its range defined in common
                        if (viewTarget.currentHeightOrWidth >= minSlotHeight && viewTarget.currentHeightOrWidth <= maxSlotHeight)
                        {
                            slotDesiredHeightOrWidthToCompare = viewTarget.currentHeightOrWidth;
                        }
                    }
                    else if (-1.0 != viewTarget.minHeightOrWidth && viewTarget.minHeightOrWidth >= minSlotHeight && viewTarget.minHeightOrWidth <= maxSlotHeight)
                    {
                        slotDesiredHeightOrWidthToCompare = viewTarget.minHeightOrWidth;
                    }
                }
            }

            double height = 5;  //NOTE: this should never show
            double width = 5;  //NOTE: this should never show

            if (autoSizeToNonDragDimension)
            {
                if (slotArrangementType == SlotArrangementType.horizontal)
                {
                    width = slotDesiredHeightOrWidthToCompare;
                    // With auto-sizing, a horizontal line fills the scroll view's height minus the
                    // maximum top and bottom margins.
                    height = scrollView.ActualHeight - (topMarginMax + bottomMarginMax);  //divide margins by 2 for medial adjustment for non-split- (this works fine)
                }
                else
                {
                    width = scrollViewLogicalWidth - (currentLeftMargin + currentRightMargin);  //divide margins by 2 for medial adjustment for non-split- (this works fine)
                    height= slotDesiredHeightOrWidthToCompare;
                }
            }
            else
            {
                if (slotArrangementType == SlotArrangementType.horizontal)
                {
                    width = slotDesiredHeightOrWidthToCompare;
                    height = maxSlotHeight;
                }
                else if (slotArrangementType == SlotArrangementType.vertical)
                {
                    width = maxSlotWidth;
                    height = slotDesiredHeightOrWidthToCompare;
                }
            }

            // A non-positive result, such as an unlaid-out scroll view, falls back to the minimum
            // slot size.
            if (width <= 0)
            {
                width = minSlotWidth;
            }

            if (height <= 0)
            {
                height = minSlotHeight;
            }
            
            return new Size(width, height); //default
        }
        
        /// <summary>
        /// With notWithinSlotIdentifier the new rect follows the current last slot. Otherwise it
        /// follows slots[associatedChildSlotID - 1], so that slot must already exist.
        /// </summary>
        private Rect rectForNewSlot(int associatedChildSlotID, SAMDraggableGrid draggableView)
        {
            Size size = new Size((float)currentSlotWidth, (float)currentSlotHeight);
            Point origin = new Point(0.0, 0.0);
            Rect returnRect = new Rect(origin, size);

            // The first slot always starts at the current left and top margins, or at the first
            // centered grid location.
            if (slots.Count == 0)
            {
                origin = new Point(currentLeftMargin, currentTopMargin);

                if ((slotArrangementType == SlotArrangementType.gridHorizontalScroll || slotArrangementType == SlotArrangementType.gridVerticalScroll))
                {
                    if (isAutoMutatingSubtype() && centerRowsOrColumnsInNonScrollDimension)
                    {
                        if (scrollsHorizontally())
                        {
                            if (rowLocations != null && rowLocations.Count > 0)
                            {
                                returnRect = new Rect(new Point(currentLeftMargin, rowLocations[0]), size);
                            }
                            else
                            {
                                returnRect = new Rect(origin, size);
                            }
                        }
                        else
                        {
                            if (columnLocations != null && columnLocations.Count > 0)
                            {
                                returnRect = new Rect(new Point(columnLocations[0], currentTopMargin), size);
                            }
                            else
                            {
                                returnRect = new Rect(origin, size);
                            }
                        }
                    }
                    else
                    {
                        size = new Size((float)currentSlotWidth, (float)currentSlotHeight);
                        returnRect = new Rect(origin, size);
                    }
                }
                else if (slotArrangementType == SlotArrangementType.horizontal || slotArrangementType == SlotArrangementType.vertical)
                {
                    size = sizeForNewSlot(associatedChildSlotID, draggableView);
                    returnRect = new Rect(origin, size);
                }
            }
            else
            {
                Rect previousFrame;
                if (associatedChildSlotID == SAMPositionManager.notWithinSlotIdentifier)
                {
                    previousFrame = slots[slots.Count - 1];
                }
                else
                {
                    previousFrame = slots[associatedChildSlotID - 1];
                }

                if (slotArrangementType == SlotArrangementType.gridVerticalScroll || slotArrangementType == SlotArrangementType.gridHorizontalScroll)
                {
                    return nextSlotInGrid(previousFrame.X, previousFrame.Y);
                }
                else if (slotArrangementType == SlotArrangementType.vertical)
                {
                    size = sizeForNewSlot(associatedChildSlotID, draggableView);
                    origin = new Point(previousFrame.X, (previousFrame.Y + previousFrame.Height + (float)currentGapBetweenSlotsY));
                    returnRect = new Rect(origin, size);
                }
                else if (slotArrangementType == SlotArrangementType.horizontal)
                {
                    size = sizeForNewSlot(associatedChildSlotID, draggableView);
                    origin = new Point((previousFrame.X + previousFrame.Width + (float)currentGapBetweenSlotsX), previousFrame.Y);
                    returnRect = new Rect(origin, size);
                }
            }
            return returnRect;
        }

        /// <summary>
        /// gridHorizontalScroll fills each column top to bottom before moving right.
        /// gridVerticalScroll fills each row left to right before moving down.
        /// </summary>
        private Rect nextSlotInGrid(double previousXLoc, double previousYLoc)
        {
            Size size = new Size(currentSlotWidth, currentSlotHeight);
            Point origin = new Point(0.0, 0.0);
            Rect returnRect = new Rect(origin, size);

            if (slotArrangementType == SlotArrangementType.gridHorizontalScroll)
            {
                // The previous Y must match a row location exactly. If none matches, the previous
                // slot is treated as row 0.
                int currentYIdx = 0;
                for (int i = 0; i < rowLocations.Count; i++)
                {
                    if (previousYLoc == rowLocations[i])
                    {
                        currentYIdx = i;
                        break;
                    }
                }

                if (currentYIdx == rowLocations.Count - 1)
                {
                    origin = new Point(previousXLoc + size.Width + currentGapBetweenSlotsX, rowLocations[0]);
                }
                else
                {
                    origin = new Point(previousXLoc, previousYLoc + size.Height + currentGapBetweenSlotsY);
                }
            }
            else if (slotArrangementType == SlotArrangementType.gridVerticalScroll)
            {
                //we search forward in the grid instead of backwards, because we have calculated locations for a column above (probably?), which is why the prior view is defining its xLocation to be there (is in our view) - this is really fragile, and will fail if there are more than (-1 / 3)*(slot width) in between the two slots - probably should use epsilon or something anyway!
                int currentXIdx = 0;
                // The column is found by nearest distance rather than exact match, so small
                // floating differences still land in a column.
                double bestDelta = 10000.0;
                for (int i = 0; i < columnLocations.Count; i++)
                {
                    double tmpDelta = previousXLoc - columnLocations[i];
                    if (tmpDelta < 0)
                    {
                        tmpDelta = tmpDelta  * -1.0;
                    }

                    if (tmpDelta < bestDelta)
                    {
                        bestDelta = tmpDelta;
                        currentXIdx = i;
                    }

                    if (previousXLoc == columnLocations[i])
                    {
                        break;
                    }
                }

                if (currentXIdx == columnLocations.Count - 1)
                {
                    origin = new Point(columnLocations[0], previousYLoc + currentGapBetweenSlotsY + currentSlotHeight);
                }
                else
                {
                    origin = new Point(columnLocations[currentXIdx + 1], previousYLoc);
                }
            }

            returnRect.X = origin.X;
            returnRect.Y = origin.Y;
            
            // The greatest locations only ever grow. recalcSlots resets them, and
            // sizeContentCanvasForCurrentSlots reads them for grid canvas sizes.
            if (returnRect.X > greatestColumnLocation)
            {
                greatestColumnLocation = returnRect.X;
            }

            if (returnRect.Y > greatestRowLocation)
            {
                greatestRowLocation = returnRect.Y;
            }
            
            return returnRect;
        }

        /// <summary>
        /// Sizes apply only outside an edit. A view's own maximum is used if it is not above the
        /// slot maximum, and its own minimum if it is not below the slot minimum.
        /// </summary>
        private bool switchChildToSizeLimit(bool isUpperLimit, int childID)
        {
            if (!childSlotIDIsValid(childID))
            {
                System.Console.WriteLine("SAMPositionManagerViewController: switchChildToSizeLimit: invalid slot ID");
                return false;
            }

            if (slotArrangementType == SlotArrangementType.horizontal || slotArrangementType == SlotArrangementType.vertical)
            {
                //We only want to process this route if there is no edit currently in process
                if (!isInEditMode)
                {
                    if (isUpperLimit)
                    {
                        //Update individual cell values and notify the delegate if the view returns a new value
                        SAMDraggableGrid slotView = views[childID];

                        //Set maximized side value to a default
                        double maximizedSideValue;
                        if (scrollsHorizontally())
                        {
                            maximizedSideValue = maxSlotWidth;
                            if (-1.0 != slotView.maxHeightOrWidth && slotView.maxHeightOrWidth <= maxSlotWidth)
                            {
                                maximizedSideValue = slotView.maxHeightOrWidth;
                            }
                        }
                        else
                        {
                            maximizedSideValue = maxSlotHeight;
                            if (-1.0 != slotView.maxHeightOrWidth && slotView.maxHeightOrWidth <= maxSlotHeight)
                            {
                                maximizedSideValue = slotView.maxHeightOrWidth;
                            }
                        }
                        
                        slotView.currentHeightOrWidth = maximizedSideValue;
                        slotView.isMaximized = true;

                        //recalc slots to reset the view positions
                        recalcSlots();
                    }
                    else
                    {
                        //Update individual cell values and notify the delegate if the view returns a new value
                        SAMDraggableGrid slotView = views[childID];

                        double minimizedSideValue;
                        if (scrollsHorizontally())
                        {
                            minimizedSideValue = minSlotWidth;
                            if (-1.0 != slotView.minHeightOrWidth && slotView.minHeightOrWidth >= minSlotWidth)
                            {
                                minimizedSideValue = slotView.minHeightOrWidth;
                            }
                        }
                        else
                        {
                            minimizedSideValue = minSlotHeight;
                            if (-1.0 != slotView.minHeightOrWidth && slotView.minHeightOrWidth >= minSlotHeight)
                            {
                                minimizedSideValue = slotView.minHeightOrWidth;
                            }
                        }

                        slotView.currentHeightOrWidth = minimizedSideValue;
                        slotView.isMaximized = false;

                        //recalc slots to reset the view positions
                        recalcSlots();
                    }
                    return true;
                }
                // During an edit nothing changes and the method returns false.
                return false;
            }
            System.Console.WriteLine("!!!SAMPositionManager.minimizeChild: Current SlotArrangementType requires that all slots are the same size!!!");
            return false;
        }
        #endregion
    }
}
