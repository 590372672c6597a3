/*
 * Drives one graph slot's editor panel, binding its label, asset button and popup, on/off switch,
 * knob row and tap-tempo button to parameters held by ParamValueServer. configure must run before
 * the other members: it sets up the views, creates the knob editor once, and registers this object
 * for the pairs in paramDefs. Engine changes arrive through setParamValue and are applied on the
 * UI dispatcher by processAssetEngineID and processSlotEnabledValue. User actions go the other
 * way: the switch calls indexChanged, and tap-tempo presses compute a tempo, both written to
 * ParamValueServer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using MainApplication.AppSpecific;
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.App.Interfaces;
using MainApplication.WindowsCommon.EngineInterface.DataModel.API_V3;
using MainApplication.WindowsCommon.GraphEditor.AssetCatalog;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor;
using MainApplication.WindowsCommon.Utilities;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.DataModel;
using WindowsCommon.EngineInterface.Interfaces;

namespace MainApplication.WindowsCommon.GraphEditor.GraphSlot
{
    public class KnobGraphSlotEditorController : IndexInterface, ParamValueContainerInterface
    {
        /// <summary>
        /// Fixed for the life of the instance and returned by getUniqueIdentifier.
        /// </summary>
        private readonly string guid = System.Guid.NewGuid().ToString();
        private ParamValueEditState paramValueEditState = ParamValueEditState.underEngineControl;

        /// <summary>
        /// The (group, parameter) pairs returned by getParamDefs. configure replaces this list with
        /// three systemState pairs and two pairs for the slot's groupID.
        /// </summary>
        private List<(string, string)> paramDefs = new List<(string, string)>();

        private string groupID = "";

        private Grid knobContainer;

        private KnobAssetParamEditorController knobAssetParamEditor;
        private AssetCatalogController assetCatalog;
        private Image assetImage;
        private UserControl assetCatalogView;
        private SwitchController switchController;
        private UserControl switchView;
        private Button assetButton;
        private Button tapTempoButton;
        private System.Windows.Shapes.Rectangle opacityRectangle;
        private AssetCategory assetCategory;

        /// <summary>
        /// The previous tap-tempo press, held as the TimeSpan built from the mouse timestamp. It is
        /// updated on every press, whether the press is accepted or not.
        /// </summary>
        private TimeSpan lastTempoTap = new TimeSpan(0);
        /// <summary>
        /// A gap of 2000 ms or more ends the current tap series.
        /// </summary>
        private double deltaThresholdMSecs = 2000;
        /// <summary>
        /// Number of intervals that are stored and averaged once the buffer is full.
        /// </summary>
        private int tempoTapCountForAveraging = 4;
        /// <summary>
        /// Ring buffer of accepted tap intervals in milliseconds, holding at most
        /// tempoTapCountForAveraging entries.
        /// </summary>
        private List<float> tempoTaps = new List<float>();
        /// <summary>
        /// The next slot in tempoTaps. With a count of 4 it runs 0 to 3 and then wraps to 0.
        /// </summary>
        private int tapTempoValueIndex = 0;
        /// <summary>
        /// Lets configure unregister the previous registration before it registers again.
        /// </summary>
        private bool isRegistered;

        private Grid switchContainer;
        private TextBlock slotLabel;
        private TextBlock friendlyNameLabel;

        private Popup popUpView;

        private Button assetCatalogHelperButton;

        /// <summary>
        /// Only stores the view elements and hooks the asset button's click once; the rest is set
        /// up in configure. assetButton, assetCatalogHelperButton and popUpView may be null; the
        /// other elements are used without checks.
        /// </summary>
        public KnobGraphSlotEditorController(Grid knobContainer, Grid switchContainer, TextBlock slotLabel, TextBlock friendlyNameLabel,
            Button assetButton, Button assetCatalogHelperButton, Popup popUpView, Image assetImage, Button tapTempoButton,
            System.Windows.Shapes.Rectangle opacityRectangle)
        {
            this.knobContainer = knobContainer;
            this.switchContainer = switchContainer;
            this.slotLabel = slotLabel;
            this.friendlyNameLabel = friendlyNameLabel;
            this.assetButton = assetButton;
            this.assetCatalogHelperButton = assetCatalogHelperButton;
            this.assetImage = assetImage;
            this.tapTempoButton = tapTempoButton;
            this.opacityRectangle = opacityRectangle;

            if (this.assetButton != null)
            {
                this.assetButton.Click += assetButtonClicked;
            }
            this.popUpView = popUpView;
        }

        /// <summary>
        /// Needs configure to have run, since that is where the knob editor is created.
        /// </summary>
        public void prepareForDestruction()
        {
            ParamValueServer.Instance.unregisterContainer(this);
            knobAssetParamEditor.unregisterAllControls();
        }

        /// <summary>
        /// Can run again on the same instance. Handlers are removed before they are added, so
        /// repeated calls do not stack them. The previous switch view is swapped out, and
        /// registration is redone for the new groupID. The knob editor is created only on the first
        /// call, so knobWidth and knobHeight take effect only then.
        /// </summary>
        public void configure(string editorTitle, string groupID, AssetCategory assetCategory, 
            AssetCatalogController assetCatalog, UserControl assetCatalogView, 
            SwitchController switchController, UserControl switchView, float knobWidth, float knobHeight)
        {
            slotLabel.Text = editorTitle.ToUpper();
            this.groupID = groupID;

            // Tap tempo is shown and wired only for this group. Other groups hide the button and
            // stop it from taking hits.
            if(this.groupID == "THRGroupFX3EffectEcho")
            {
                tapTempoButton.Visibility = System.Windows.Visibility.Visible;
                tapTempoButton.IsHitTestVisible = true;
                tapTempoButton.PreviewMouseDown -= onTapTempoMouseDown;
                tapTempoButton.PreviewMouseDown += onTapTempoMouseDown;
                tapTempoButton.PreviewMouseUp -= onTapTempoMouseUp;
                tapTempoButton.PreviewMouseUp += onTapTempoMouseUp;
            }
            else
            {
                tapTempoButton.Visibility = System.Windows.Visibility.Hidden;
                tapTempoButton.IsHitTestVisible = false;
            }

            this.assetCategory = assetCategory;

            if (assetButton != null)
            {
                if (this.assetCategory == null) //block does not have assets, disable
                {
                    assetButton.IsHitTestVisible = false;
                    assetButton.Opacity = 0;
                    friendlyNameLabel.Opacity = 0;
                }
                else
                {
                    // Visibility is restored here because an earlier configure call may have
                    // hidden the button and label.
                    assetButton.Opacity = 1;
                    friendlyNameLabel.Opacity = 1;
                }
            }
            if(assetCatalogHelperButton != null)
            {
                assetCatalogHelperButton.Click -= assetButtonClicked;
                assetCatalogHelperButton.Click += assetButtonClicked;
            }

            if (popUpView != null)
            {
                // A catalog popup left open from a previous configuration is closed.
                popUpView.IsOpen = false;
            }

            this.assetCatalog = assetCatalog;
            this.assetCatalogView = assetCatalogView;

            //set the properties needed for sync animations
            if (this.assetCatalog != null)
            {
                // All six catalog animation durations are set to zero, so catalog changes appear
                // immediately.
                this.assetCatalog.animationDurSiblingAutoPositionDuringDrag = System.TimeSpan.FromSeconds(0);
                this.assetCatalog.animationDurViewPositionOnDragEnd = System.TimeSpan.FromSeconds(0);
                this.assetCatalog.animationDurViewDeleted = System.TimeSpan.FromSeconds(0);
                this.assetCatalog.animationDurNewChildHighlight = System.TimeSpan.FromSeconds(0);
                this.assetCatalog.animationDurSlotRecalc = System.TimeSpan.FromSeconds(0);
                this.assetCatalog.animationDurIncreaseValue = System.TimeSpan.FromSeconds(0);
            }

            //remove switch
            if (this.switchView != null)
            {
                switchContainer.Children.Remove(this.switchView);
                this.switchView = null;
                this.switchController = null;
            }

            // The new switch reports user changes through indexChanged, because its indexInterface
            // is set to this controller.
            if (switchView != null)
            {
                switchContainer.Children.Add(switchView);
                this.switchView = switchView;
                this.switchController = switchController;
                switchController.indexInterface = this;
            }

            if (knobAssetParamEditor == null)
            {
                var newKnobAssetParamEditor = new KnobAssetParamEditorController();
                newKnobAssetParamEditor.uIConfigurationData = (knobWidth, knobHeight);

                knobAssetParamEditor = newKnobAssetParamEditor;
                knobContainer.Children.Add(newKnobAssetParamEditor);
            }
            // groupID is refreshed on every call, even when the editor already exists, so knobs
            // bound later get the current group.
            knobAssetParamEditor.groupID = groupID;

            // The old registration is removed before paramDefs is rebuilt, so the new registration
            // carries the pairs for the current groupID.
            if (isRegistered)
            {
                isRegistered = false;
                ParamValueServer.Instance.unregisterContainer(this);
            }
            paramDefs = new List<(string, string)>
            {
                ("systemState", "engineInterfaceConnectedToDevice"), 
                ("systemState", "tunerModeActiveState"), 
                ("systemState", "presetDidChange"),
                (groupID, "graphSlot_EnabledState"),
                (groupID, "graphSlot_AssetEngineID")
            };
            ParamValueServer.Instance.register(this);
            isRegistered = true;
        }

        /// <summary>
        /// Applies an enabled state from the engine: switch index 1 for on and 0 for off, knobs
        /// enabled or disabled, and the asset button dimmed to 0.4 when off if the slot has a
        /// category. Unlike indexChanged, it writes nothing back to ParamValueServer.
        /// </summary>
        private void processSlotEnabledValue(bool isEnabled)
        {
            if(assetButton != null)
            {
                assetButton.IsEnabled = isEnabled;
            }

            if (switchController != null)
            {
                var switchInputIndex = isEnabled ? 1 : 0;
                switchController.setSwitchIndex(switchInputIndex);
            }

            if (isEnabled)
            {
                knobAssetParamEditor.enable();
                if(assetCategory != null)
                {
                    assetButton.Opacity = 1;
                }
            }
            else
            {
                knobAssetParamEditor.disable();
                if(assetCategory != null)
                {
                    assetButton.Opacity = 0.4;
                }
            }
        }

        /// <summary>
        /// With a category, the ID is looked up among the category's assets. Only a match updates
        /// the knobs, icon, catalog selection and name label; an unknown ID leaves the view
        /// unchanged. Without a category, the knobs are synced to the ID directly.
        /// </summary>
        private void processAssetEngineID(string assetEngineID)
        {
            if (assetCategory != null)
            {
                Asset newAsset = null;
                foreach (var asset in assetCategory.assets)
                {
                    if (asset.engineID == assetEngineID)
                    {
                        newAsset = asset;
                        break;
                    }
                }

                if (newAsset != null)
                {
                    knobAssetParamEditor.syncToAsset(assetEngineID);

                    // The graph-editor icon mapped from the catalog icon name is preferred. When
                    // there is no mapping, the catalog icon name itself is used.
                    var catalogIconName = AppSpecificUtils.graphEditorIconNameForCatalogIconName(newAsset.iconName);
                    if(catalogIconName != null)
                    {
                        assetImage.Source = new BitmapImage(new System.Uri(AppSpecificUtils.uRIStringForAssetResourceName(catalogIconName)));
                    }
                    else
                    {
                        assetImage.Source = new BitmapImage(new System.Uri(AppSpecificUtils.uRIStringForAssetResourceName(newAsset.iconName)));
                    }
                    assetCatalog.setAssets(assetCategory.assets, assetEngineID, groupID);

                    // The upper-cased long name follows a "| " separator after the slot label.
                    friendlyNameLabel.Text = "| " + newAsset.friendlyNameLong.ToUpper();
                }
            }
            else
            {
                knobAssetParamEditor.syncToAsset(assetEngineID);
            }
        }

        /// <summary>
        /// Serves both the asset button and the helper button. It opens the popup only when one was
        /// supplied.
        /// </summary>
        private void assetButtonClicked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (popUpView != null)
            {
                popUpView.IsOpen = true;
            }
        }

        /// <summary>
        /// Turns the interval between presses into the systemState tempo, clamped to 110..1000.
        /// Until four intervals are stored, each press uses the latest interval alone. After that,
        /// each interval replaces the oldest one and the average of all four is written. A gap of
        /// 2000 ms or more clears the buffer.
        /// </summary>
        private void onTapTempoMouseDown(object sender, MouseButtonEventArgs mouseEventArgs)
        {
            // Shown while the button is held down; onTapTempoMouseUp hides it again.
            opacityRectangle.Visibility = System.Windows.Visibility.Visible;

            // Timestamp is in milliseconds, but this constructor reads it as 100 ns ticks.
            // TotalMilliseconds is therefore the true value divided by 10000, and the multiply
            // below restores milliseconds. For example, taps at 1000 and 1500 give 500 ticks,
            // which is 0.05 ms, which becomes 500.
            var newTime = new TimeSpan(mouseEventArgs.Timestamp);
            var deltaTimeSpan = newTime.Subtract(lastTempoTap);
            var deltaTimeMSec = deltaTimeSpan.TotalMilliseconds * 10000;

            if (deltaTimeMSec < deltaThresholdMSecs)
            {
                //tempo tap within acceptable range

                //are we averaging?
                if (tempoTapCountForAveraging > tempoTaps.Count)
                {
                    //no, don't average, just use new value
                    tempoTaps.Add((float)deltaTimeMSec);

                    // The index also advances while the buffer is filling, so after four intervals
                    // it has wrapped to 0. The first overwrite then replaces the oldest entry.
                    tapTempoValueIndex++;
                    if(tapTempoValueIndex > tempoTapCountForAveraging - 1)
                    {
                        tapTempoValueIndex = 0;
                    }

                    int newTempoValue = (int)deltaTimeMSec;

                    // For example, a 1500 ms gap is written as 1000, and an 80 ms gap is written
                    // as 110.
                    if(newTempoValue < 110)
                    {
                        newTempoValue = 110;
                    }
                    else if(newTempoValue > 1000)
                    {
                        newTempoValue = 1000;
                    }

                    //need to write the tempo value back here
                    ParamValueServer.Instance.setIntParamValue("systemState", "tempo", newTempoValue);
                }
                else
                {
                    //yes, we are averaging, need to enter the new value, and average all together
                    tempoTaps[tapTempoValueIndex] = (float)deltaTimeMSec;

                    // Averages all four stored intervals and truncates the result to int before
                    // clamping. For example, 500, 520, 480 and 500 give 500.
                    int newTempoValue = (int)tempoTaps.Average();
                    if (newTempoValue < 110)
                    {
                        newTempoValue = 110;
                    }
                    else if (newTempoValue > 1000)
                    {
                        newTempoValue = 1000;
                    }

                    //need to write the tempo value back here
                    ParamValueServer.Instance.setFloatParamValue("systemState", "tempo", newTempoValue);

                    //increment index counter for tempotaps
                    if(tapTempoValueIndex ==tempoTapCountForAveraging - 1)
                    {
                        tapTempoValueIndex = 0;
                    }
                    else
                    {
                        tapTempoValueIndex++;
                    }
                }
            }
            else
            {
                //cancel the tempo tap, the value is outside of range
                //clear out averaging value counter so that we start new
                tempoTaps.Clear();
                // A rejected interval is not stored. The next accepted interval starts a new
                // series and is used on its own.
                tapTempoValueIndex = 0;
            }
            // Updated on every press, so even a rejected press becomes the start of the next
            // interval.
            lastTempoTap = newTime;
        }

        private void onTapTempoMouseUp(object sender, MouseButtonEventArgs mouseEventArgs)
        {
            opacityRectangle.Visibility = System.Windows.Visibility.Hidden;
        }

        //string value is id of the child that will respond
        public int getCurrentIndex(string childID)
        {
            //we're only going to have one child that responds to this, which is the switch
            //return switch index
            return 0;
        }

        //this triggers when an index is changed on the switch
        public void indexChanged(int index, string childID)
        {
            // Only the switch child is handled; any other childID is ignored. An index above 0
            // means on.
            if (childID == "switch")
            {
                //trigger view animations to adjust
                if (index > 0) //on
                {
                    knobAssetParamEditor.enable();
                    if (assetCategory != null)
                    {
                        assetButton.IsEnabled = true;
                        assetButton.Opacity = 1;
                    }

                    // Unlike processSlotEnabledValue, this path writes the new state to
                    // ParamValueServer after updating the view.
                    ParamValueServer.Instance.setBoolParamValue(groupID, "graphSlot_EnabledState", true);
                }
                else //off
                {
                    knobAssetParamEditor.disable();
                    if (assetCategory != null)
                    {
                        assetButton.IsEnabled = false;
                        assetButton.Opacity = 0.4;
                    }
                    
                    knobAssetParamEditor.disable();
                    ParamValueServer.Instance.setBoolParamValue(groupID, "graphSlot_EnabledState", false);
                }
            }
        }

        /// <summary>
        /// Capture is granted to every child with no bookkeeping, and releaseCapture has nothing to
        /// undo.
        /// </summary>
        public bool requestCapture(string childID)
        {
            return true;
        }

        public void releaseCapture() { }

        /// <summary>
        /// Reads the values on the calling thread and applies them later on the UI dispatcher,
        /// where the WPF elements must be touched. The asset is processed before the enabled state,
        /// so knobs created by syncToAsset end up with the final enabled state.
        /// </summary>
        public void updateValuesFromEngine()
        {
            var theAsset = ParamValueServer.Instance.getStringParamValue(groupID, "graphSlot_AssetEngineID");
            var theEnabledValue = ParamValueServer.Instance.getBoolParamValue(groupID, "graphSlot_EnabledState");
            var tunerIsActive = EngineInterfaceUtils.tunerModeIsActive();
            //sync to engine
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                processAssetEngineID(theAsset);
                processSlotEnabledValue(theEnabledValue);
                if (tunerIsActive)
                {
                    // Active tuner mode closes the asset popup.
                    popUpView.IsOpen = false;
                }
            }));
            //also, if the engine says the tuner function is active, need to close the popup if it's visible
            
        }

        #region ParamValueContainerInterface
        public void processPostRegistration() {}

        public void sendValuesToEngine(){}

        public void setEditState(ParamValueEditState editState)
        {
            paramValueEditState = editState;
        }

        /// <summary>
        /// Routes an engine update by group and parameter. It returns success once a change is
        /// queued on the dispatcher, before the change is applied. It returns wrongValueType for a
        /// non-string asset ID or a non-bool enabled or connected value, and unknownGroupID for any
        /// other pair.
        /// </summary>
        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {
            if (groupID == "systemState")
            {
                if (paramID == "presetDidChange")
                {
                    updateValuesFromEngine();
                }
                else if (paramID == "tunerModeActiveState")
                {
                    // A non-bool tuner value is ignored and still returns success. Only true
                    // closes the popup.
                    if ((value is bool) && System.Convert.ToBoolean(value))
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            popUpView.IsOpen = false;
                        }));
                    }
                }
                else if (paramID == "engineInterfaceConnectedToDevice")
                {
                    // A false connection value does nothing; only true triggers a full refresh.
                    if (value is bool)
                    {
                        if (System.Convert.ToBoolean(value))
                        {
                            updateValuesFromEngine();
                        }
                    }
                    else
                    {
                        System.Console.WriteLine("!!!KnobGraphSlotEditorController.setParamValue: incorrect value type received for groupID " +
                            groupID + " and paramID " + paramID);
                        return EngineInterfaceError.wrongValueType;
                    }
                }
                else
                {
                    System.Console.WriteLine("!!!KnobGraphSlotEditorController.setParamValue: unknown paramID or groupID received: " +
                        groupID + " and paramID " + paramID);
                    return EngineInterfaceError.unknownGroupID;
                }
            }
            else if (groupID == this.groupID)
            {
                // This branch is reached only when the incoming group matches this slot's groupID
                // field, which the parameter name shadows.
                if (paramID == "graphSlot_AssetEngineID")
                {
                    if (value is string)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            processAssetEngineID(value.ToString());
                        }));
                    }
                    else
                    {
                        System.Console.WriteLine(
                            "!!!KnobGraphSlotEditorController.setParamValue: incorrect value type received for groupID " + groupID +
                            " and paramID " + paramID);
                        return EngineInterfaceError.wrongValueType;
                    }
                }
                else if (paramID == "graphSlot_EnabledState")
                {
                    if (value is bool)
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            processSlotEnabledValue(System.Convert.ToBoolean(value));
                        }));
                    }
                    else
                    {
                        System.Console.WriteLine(
                            "!!!KnobGraphSlotEditorController.setParamValue: incorrect value type received for groupID " + groupID +
                            " and paramID " + paramID);
                        return EngineInterfaceError.wrongValueType;
                    }
                }
                else
                {
                    System.Console.WriteLine("!!!KnobGraphSlotEditorController.setParamValue: unknown paramID or groupID received: " +
                        groupID + " and paramID " + paramID);
                    return EngineInterfaceError.unknownGroupID;
                }
            }
            else
            {
                System.Console.WriteLine("!!!KnobGraphSlotEditorController.setParamValue: unknown paramID or groupID received: " +
                    groupID + " and paramID " + paramID);
                return EngineInterfaceError.unknownGroupID;
            }
            return EngineInterfaceError.success;
        }

        /// <summary>
        /// Returns null for every group and parameter.
        /// </summary>
        public object getParamValue(string groupID, string paramID)
        {
            return null;
        }

        /// <summary>
        /// Returns the list itself, not a copy. configure assigns a new list rather than editing
        /// this one.
        /// </summary>
        public List<(string, string)> getParamDefs()
        {
            return paramDefs;
        }

        public string getUniqueIdentifier()
        {
            return guid;
        }
        #endregion ParamValueContainerInterface
    }
}
