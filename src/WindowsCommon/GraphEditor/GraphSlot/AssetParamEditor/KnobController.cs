/*
 * A rotary knob that turns drag input into a rotation angle and converts between that angle and an
 * engine parameter value through ParamValueServer. Drags either move the angle freely, clamped to
 * the configured range, or jump between fixed step angles and report the new index to
 * indexInterface. Each change redraws the rotated knob image, an arc indicator and a 0–100 label.
 * Values arriving from the engine are marshaled to the UI thread and animated. While a drag is in
 * progress, the edit state makes incoming engine values be ignored, so they don't fight the user.
 * configure must run before any engine traffic, because it fills paramDefs and registers the knob.
 */
using MainApplication.WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor.Interfaces;
using MainApplication.WindowsCommon.App.Interfaces;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.DataModel;
using WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor;
using WindowsCommon.EngineInterface.Interfaces;

namespace MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor
{
    public class KnobController : ControlInteractionInterface, ParamValueContainerInterface
    {
        public bool hasReverseValueIndicator = false;
        // these values are calculated at startup
        private float minDisplayValue;
        private float maxDisplayValue;
        // these are based on the description of the parameter this control is associated with 
        private float minimumEngineValue;
        private float maximumEngineValue = 1f;
        // these are established by the knob graphic work - they could be provided with input params
        private float minKnobImageRotationDegrees;
        private float maxKnobImageRotationDegrees = 270f;
        // these can be changed by inputted parameters if these values are different
        private float valueIndicatorMinArcAngle = 222;
        private float valueIndicatorMaxArcAngle = 314;  // Math.Abs(minArcAngle) + Math.Abs(maxArcAngle) == total degrees of the arc
        private float valueIndicatorWidth = 4f;
        private float knobToArcMargin = 4f;
        private Color valueIndicatorColor = Color.FromRgb(135, 109, 73);
        /// <summary>
        /// Rebuilt on every redraw; kept only as the most recent arc handed to the path geometry.
        /// </summary>
        private ArcSegment valueIndicatorArcSegment;
        // value changes aren't necessarily shared with an engine
        private bool interactsWithEngine = false;
        // if this value is present, the knob produces output in discrete steps, named by these values
        private List<float> stepPositions;
        /// <summary>
        /// Index into stepPositions. It is only meaningful when steps were configured.
        /// </summary>
        public int currentPositionIndex { get; private set; }
        // these values are used to apply child mapping to the knob - in this case, using the mouse capture, so that correct child is modified
        public string childID = "";
        public bool tracksUpDownInput = true;
        public IndexInterface indexInterface;
        // view objects
        private Grid knobImageView;
        private Canvas indicatorView;
        private Grid imageContainerView;
        private Path valueIndicatorView = new Path();
        private TextBlock knobLabel;
        private TextBlock knobValueLabel;
        private bool drawsValueIndicator = true;
        protected System.Windows.Media.RotateTransform knobRotateTransform;
        /// <summary>
        /// Rotation of the knob image in degrees. It is the single source for drawing. lastDegrees
        /// keeps the previous angle so an animation can start from it.
        /// </summary>
        private float currentDegrees;
        private float lastDegrees;
        // input support
        private float currentDragIncrementCount;
        private float currentDragDecrementCount;
        /// <summary>
        /// Accumulated drag distance needed before a stepped knob moves one step.
        /// </summary>
        private float incDecThresholdPoints = 33f;  // arrived at by drag testing with mouse and trackpad
        // used for knobs that are in bottom of RC, and are outside of values - they only send an update to engine on mouse up
        private bool sendValuesDelayedIfNeeded = false;
        private bool isRegistered = false;
        private bool isEnabled = true;
        /// <summary>
        /// Parameter value in engine units. It is converted to and from currentDegrees using the
        /// engine and rotation ranges.
        /// </summary>
        private float currentValue = 0.5f;
        private float throttleDelta = 1f;
        private float lastTimeStamp = 1f;

        private ParamValueServer paramValueServer = ParamValueServer.Instance;
        /// <summary>
        /// Identity this instance gives the server through getUniqueIdentifier, and the key used
        /// when unregistering.
        /// </summary>
        private String guid = Guid.NewGuid().ToString();
        /// <summary>
        /// While set to interactingWithDevice, setParamValue discards incoming engine values.
        /// </summary>
        private ParamValueEditState paramValueEditState = ParamValueEditState.underEngineControl;
        private List<(string, string)> paramDefs = new List<(string, string)>();

        public KnobController(Grid knobImageView, Canvas indicatorView, Grid imageContainerView, TextBlock knobLabel, TextBlock knobValueLabel)
        {
            this.knobImageView = knobImageView;
            this.indicatorView = indicatorView;
            this.imageContainerView = imageContainerView;
            this.knobLabel = knobLabel;
            this.knobValueLabel = knobValueLabel;
            // The indicator path is added to the canvas once. Later redraws only replace its Data
            // and stroke.
            this.indicatorView.Children.Add(valueIndicatorView); // drawing will update the view.

            // this fixes a subtle bug, where visibility changes on button newly visible items
            imageContainerView.IsVisibleChanged += visibilityChanged;
        }

        private void visibilityChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                // The interval is in milliseconds. The one-shot redraw is deferred rather than run
                // inside the event. updateUIForCurrentDegrees skips all drawing while the
                // container is hidden, so this pass draws whatever value changed in the meantime.
                var redrawTimer = new System.Timers.Timer(0.01); // time out. 
                redrawTimer.AutoReset = false;
                redrawTimer.Enabled = true;
                redrawTimer.Elapsed += timerFired;
            }
        }
        private void timerFired(Object source, ElapsedEventArgs e)
        {
            // Timers.Timer raises Elapsed on a worker thread, so the WPF redraw must be posted to
            // the dispatcher. It is drawn without animation.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {

                updateUIForCurrentDegrees();
            }));
        }
        /// <summary>
        /// valueData supplies the arc's min angle, max angle, stroke width, margin from the knob,
        /// and colour. If it is null, no indicator is drawn. If engineData is null, the knob works
        /// as a local control that never talks to the server.
        /// </summary>
        public void configure(float minDegrees, float maxDegrees, List<float> steps, Tuple<float, float, float, float, Color> valueData,
                              Tuple<string, AssetParam> engineData)
        {
            minKnobImageRotationDegrees = minDegrees;
            maxKnobImageRotationDegrees = maxDegrees;
            stepPositions = steps;
            if (valueData != null)
            {
                drawsValueIndicator = true;
                valueIndicatorMinArcAngle = valueData.Item1;
                valueIndicatorMaxArcAngle = valueData.Item2;
                valueIndicatorWidth = valueData.Item3;
                knobToArcMargin = valueData.Item4;
                valueIndicatorColor = valueData.Item5;
                valueIndicatorView.Stroke = new SolidColorBrush(valueData.Item5);
            }
            else
            {
                drawsValueIndicator = false;
            }

            if (isRegistered)
            {
                // Drop the previous registration while paramDefs still holds the old group and
                // parameter ids, before they are replaced below.
                paramValueServer.unregisterContainer(paramDefs[0].Item1, paramDefs[0].Item2, guid);
            }

            if (engineData != null)
            {
                minimumEngineValue = engineData.Item2.minEngineValue;
                maximumEngineValue = engineData.Item2.maxEngineValue;
                minDisplayValue = engineData.Item2.displayValueMin;
                maxDisplayValue = engineData.Item2.displayValueMax;
                knobLabel.Text = engineData.Item2.displayName.ToUpper();
                interactsWithEngine = true;

                // paramDefs is filled before register, so getParamDefs already returns the new
                // pair when the server receives this container.
                paramDefs.Clear();
                paramDefs.Add((engineData.Item1, engineData.Item2.engineID));
                paramValueServer.register(this);
                isRegistered = true;

            }
            else
            {
                interactsWithEngine = false;
                isRegistered = false;
                knobLabel.Text = "";
            }
        }

        public void enable()
        {
            knobImageView.Opacity = 1;
            valueIndicatorView.Opacity = 1;
            isEnabled = true;
        }

        public void disable()
        {
            // Disabled knobs are dimmed, and mouseDraggedOnControlWithID ignores drags while
            // isEnabled is false.
            knobImageView.Opacity = 0.4;
            valueIndicatorView.Opacity = 0.4;
            isEnabled = false;
        }


        //// step 1. engine value from engine
        private void processCurrentValue()
        {
            // The old angle is kept as the animation start before the new engine value is mapped
            // into the rotation range.
            lastDegrees = currentDegrees;
            currentDegrees = ParamControlUtils.controlValueFromParamValue(currentValue, 0, minKnobImageRotationDegrees, maxKnobImageRotationDegrees, minimumEngineValue, maximumEngineValue);
            updateUIForCurrentDegrees(true);
        }
        /// <summary>
        /// Draws the current angle. The animated path restarts a 0.1 s tween from lastDegrees. The
        /// direct path jumps immediately, which suits live dragging and the post-visibility redraw.
        /// </summary>
        private void updateUIForCurrentDegrees(bool animated = false)
        {
            if (!imageContainerView.IsVisible)
            {
                return; // make sure the control is active
            }
            // Fraction of the rotation range, used for the label. Example: range 0–270 with
            // currentDegrees 135 gives 0.5, shown as "50".
            float mappedParameter = (currentDegrees - minKnobImageRotationDegrees) / (maxKnobImageRotationDegrees - minKnobImageRotationDegrees);
            float RotationUpdateForIndicatorInRadians = (float)((double)currentDegrees * (Math.PI / 180.0));  // Convert from degrees to radians
            if (animated)
            {
                // A fresh transform is created on each animated update. The new animation then
                // drives the Angle of an object no earlier animation is attached to.
                knobRotateTransform = new System.Windows.Media.RotateTransform();  // Angle property will be animated, so reset existing transform
                knobImageView.RenderTransform = knobRotateTransform;
                // Centering depends on ActualWidth/ActualHeight. That is one reason drawing waits
                // until the view is visible and laid out.
                knobRotateTransform.CenterX = knobImageView.ActualWidth / 2;
                knobRotateTransform.CenterY = knobImageView.ActualHeight / 2;
                knobRotateTransform.BeginAnimation(System.Windows.Media.RotateTransform.AngleProperty, createRotationAnimation(lastDegrees, currentDegrees));  // Animate the Angle property
            }
            else
            {
                knobRotateTransform = new System.Windows.Media.RotateTransform(currentDegrees);
                knobImageView.RenderTransform = knobRotateTransform;
                knobRotateTransform.CenterX = knobImageView.ActualWidth / 2;
                knobRotateTransform.CenterY = knobImageView.ActualHeight / 2;
                knobImageView.RenderTransform = knobRotateTransform;
            }

            // Now the Indicator
            if (!drawsValueIndicator) return;
            // The arc sits just outside the knob. For example, a 40-wide knob with margin 4 gives
            // radius 24.
            double indicatorRadius = (knobImageView.ActualWidth / 2) + knobToArcMargin;
            Point knobCenterPoint = new Point((knobImageView.ActualWidth / 2), (knobImageView.ActualHeight / 2));
            ArcLogic arc = new ArcLogic(knobCenterPoint, indicatorRadius);
            // The arc always starts at the same fixed angle. Its end point adds the knob rotation
            // converted to radians, so the arc length follows the knob angle.
            Point start = arc.findCoordinatesForLocationOnCircle(2.356194490192345);
            Point end = arc.findCoordinatesForLocationOnCircle(2.356194490192345 + RotationUpdateForIndicatorInRadians);
            // The end angle expressed in multiples of π. Example: currentDegrees 0 gives about
            // 0.75, a small arc. currentDegrees 270 adds 4.712 rad and gives about 2.25, a large
            // arc.
            double locationInRadians = (2.356194490192345 + RotationUpdateForIndicatorInRadians) / Math.PI;
            valueIndicatorView.Stroke = new SolidColorBrush(valueIndicatorColor);
            valueIndicatorView.StrokeThickness = valueIndicatorWidth;
            valueIndicatorArcSegment = arc.CreateArc(start, end, knobCenterPoint, indicatorRadius);
            // WPF needs IsLargeArc to choose the longer of the two arcs between the same points.
            // The flag flips once the end passes 1.75π.
            if (locationInRadians < 1.75d)
            {
                valueIndicatorArcSegment.IsLargeArc = false;
            }
            else
            {
                valueIndicatorArcSegment.IsLargeArc = true;
            }
            PathFigure myPathFigure = new PathFigure();
            PathGeometry myPathGeometry = new PathGeometry();
            myPathFigure.StartPoint = start;
            myPathFigure.Segments.Add(valueIndicatorArcSegment);
            myPathGeometry.Figures.Add(myPathFigure);
            valueIndicatorView.Data = myPathGeometry;
            valueIndicatorView.ClipToBounds = false;
            if (knobValueLabel != null)
            {
                // The label shows whole percent of rotation, truncated, not the engine value.
                knobValueLabel.Text = ((int)(100 * mappedParameter)).ToString();
            }
        }
        // this is optional if less than 3 steps
        public void setStepIndex(int index)
        {
            // Step values are rotation angles in degrees, used directly as currentDegrees. With no
            // steps configured, this does nothing.
            if (stepPositions != null)
            {
                currentPositionIndex = index;
                lastDegrees = currentDegrees;
                currentDegrees = stepPositions[index];
                updateUIForCurrentDegrees(true);
            }
        }
        private DoubleAnimation createRotationAnimation(float startAngle, float endAngle)
        {
            return new DoubleAnimation()
            {
                From = (double)startAngle,
                To = (double)endAngle,
                Duration = new Duration(TimeSpan.FromSeconds(0.1))
            };
        }

        ///// pass through from the engine following registration
        public string getAssetEngineID()
        {
            if (paramDefs.Count > 0)
            {
                return paramDefs[0].Item2;
            }
            return "";
        }
        /// <summary>
        /// Entering interactingWithDevice blocks engine echoes for the length of the drag. Both
        /// step counters start from zero for each new capture.
        /// </summary>
        public void mouseCaptureStartedOnControlWithID(string childID)
        {
            if (interactsWithEngine)
            {
                setEditState(ParamValueEditState.interactingWithDevice);
            }
            currentDragIncrementCount = 0;
            currentDragDecrementCount = 0;
        }
        public void mouseDraggedOnControlWithID(string childID, Point dragDelta)
        {
            // Stepped mode needs both a step list and indexInterface. Otherwise the drag rotates
            // the knob continuously.
            if (!isEnabled) return;
            // two modes - one for steps, one for controoling the current position by key movement - not yet supported in this case
            if (stepPositions != null && indexInterface != null)
            {
                double operativeMovement;
                if (!tracksUpDownInput)
                {
                    operativeMovement = dragDelta.X;
                }
                else
                {
                    // Screen Y grows downward, so the sign is flipped to make an upward drag
                    // positive.
                    operativeMovement = dragDelta.Y * -1; // normalizes posiitve a negative delta
                }
                // Each direction accumulates separately, and reversing direction discards the
                // other direction's total. Example: upward moves of 10, 15 and 10 reach 35, which
                // is at least 33, so the knob steps up once and both counters clear.
                if (operativeMovement < 0) // for constant throttling builds up each direction until jump
                {
                    currentDragIncrementCount = 0;
                    currentDragDecrementCount += (float)operativeMovement;
                    // A decrement is allowed only above index 0, so the index never goes below the
                    // first step.
                    if (currentDragDecrementCount * -1 >= incDecThresholdPoints && currentPositionIndex - 1 < currentPositionIndex && currentPositionIndex > 0)
                    {
                        currentDragDecrementCount = 0;
                        currentDragIncrementCount = 0;
                        setStepIndex(currentPositionIndex - 1);
                        // The new index is reported with this knob's childID, not the id passed in
                        // by the mouse handler.
                        indexInterface.indexChanged(currentPositionIndex, this.childID);
                    }
                }
                else
                {
                    currentDragIncrementCount += (float)operativeMovement;
                    currentDragDecrementCount = 0;
                    // An increment is allowed only below the last index, so setStepIndex stays
                    // within stepPositions.
                    if (currentDragIncrementCount >= incDecThresholdPoints && (currentPositionIndex + 1) > currentPositionIndex && currentPositionIndex < (stepPositions.Count - 1))
                    {
                        currentDragDecrementCount = 0;
                        currentDragIncrementCount = 0;
                        setStepIndex(currentPositionIndex + 1);
                        indexInterface.indexChanged(currentPositionIndex, this.childID);
                    }
                }
            // mode 2
            }
            else
            {
                lastDegrees = currentDegrees;
                double newKnobValue;
                if (tracksUpDownInput == true)
                {
                   // One drag point equals one degree. Example: currentDegrees 100 and dragDelta.Y
                   // -20 give 120, which is then clamped to the min/max rotation.
                   newKnobValue = ((dragDelta.Y * -1) + currentDegrees);
                }
                else
                {
                   newKnobValue = (dragDelta.X + currentDegrees);
                }
                if (newKnobValue > maxKnobImageRotationDegrees)
                {
                    currentDegrees = maxKnobImageRotationDegrees;
                }
                else if (newKnobValue < minKnobImageRotationDegrees)
                {
                    currentDegrees = minKnobImageRotationDegrees;
                }
                else
                {
                    currentDegrees = (float)(newKnobValue);
                }
                // Drawn without animation, so the knob tracks the pointer directly.
                updateUIForCurrentDegrees();
                if (interactsWithEngine)
                {
                    // Only engine-linked knobs convert the angle back to engine units and push it
                    // on every drag event.
                    currentValue = ParamControlUtils.paramValueFromControlValue(currentDegrees, 0, minKnobImageRotationDegrees, maxKnobImageRotationDegrees, minimumEngineValue, maximumEngineValue);
                    sendValuesToEngine();
                }
            }
        }
        public void mouseCaptureEndedOnControlWithID(string controlID)
        {
            if (interactsWithEngine)
            {
                // Returning to underEngineControl first lets later engine values through again.
                // The final value is then sent once more on release.
                setEditState(ParamValueEditState.underEngineControl);
                sendValuesToEngine();
            }
            // this is needed for key up navigation to function - others reset themselves explicitly - this control just starts recording when needed to minimize drags when moving
            if (stepPositions != null)
            {
                currentDragDecrementCount = 0;
                currentDragIncrementCount = 0;
            }
        }
        public void mouseDidDoubleClickOnControl(string controlID)
        {
        }
        public void mouseDidRightClickOnControl(string controlID)
        {
        }
        ///// support for ParamValueContainerInterface
        public void updateValuesFromEngine()
        {
           // Reads the current value for this knob's single group and parameter, passing 0f as the
           // default. Unlike setParamValue, the redraw here runs synchronously on the calling
           // thread.
           object engineValue = ParamValueServer.Instance.getEngineValue(paramDefs[0].Item1, paramDefs[0].Item2, 0f);
           if (engineValue is float)
           {
              currentValue = (float)engineValue;
              this.processCurrentValue();

           } else {
              // Non-float values are logged and ignored, leaving the knob at its previous angle.
              System.Console.WriteLine("KnobView.updateValuesFromEngine:value type is not expected type Float!!!");
           }
        }
        public void processPostRegistration()
        {
            // nothing to do
        }
        public void sendValuesToEngine()
        {
            // Sends the engine-unit value, not degrees. It relies on configure having filled
            // paramDefs.
            paramValueServer.setFloatParamValue(paramDefs[0].Item1, paramDefs[0].Item2, currentValue);
        }
        public void setEditState(ParamValueEditState editState)
        {
            paramValueEditState = editState;
        }
        // so, this is the interaction point between display/return of current value. If needed, we would have to wait to draw from same thread.
        public EngineInterfaceError setParamValue(string groupID, string paramID, Object value, Boolean deviceTriggered)
        {
            // Values arriving during a drag report success but are discarded, so the user's drag
            // isn't overwritten.
            if (paramValueEditState == ParamValueEditState.interactingWithDevice)
            {
                return EngineInterfaceError.successIgnored;
            }
            // This container handles exactly one parameter, so anything else is rejected.
            if (paramID != paramDefs[0].Item2 || groupID != paramDefs[0].Item1)
            {
                return EngineInterfaceError.invalidParameter;
            }
            // check that the type is float
            if (value is float)
            {
                // The value is stored immediately, but drawing is posted to the dispatcher. The
                // caller's thread may not be the UI thread, and the call returns before the knob
                // animates.
                currentValue = (float)value;
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.processCurrentValue();
                }));

            } else {
                System.Console.WriteLine("KnobView.set: value type is not expected type Float!!!");
            }
            // success is also returned after a non-float value was only logged.
            return EngineInterfaceError.success;
        }
        public object getParamValue(String groupID, String paramID)
        {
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
