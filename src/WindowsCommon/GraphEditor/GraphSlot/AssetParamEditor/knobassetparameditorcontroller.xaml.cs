/*
 * Shows one knob view for each continuous parameter of an asset, laid out in a row inside
 * mainGrid. syncToAsset grows or shrinks the knobs list to match the asset, binds each supported
 * parameter in order to the knob at the same position, and then lays the row out. Resizing
 * mainGrid also triggers layoutKnobs. The knobs list pairs each view with its controller, and
 * enable, disable, syncToEngine and unregisterAllControls forward to every controller in that
 * list. groupID is read when knobs are configured, and uIConfigurationData is read when they are
 * laid out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using MainApplication.AppSpecific;
using MainApplication.WindowsCommon.EngineInterface.DataModel.API_V3;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot;
using MainApplication.WindowsCommon.Utilities;
using WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.DataModel;
using WindowsCommon.EngineInterface.Interfaces;

namespace MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor
{
    public partial class KnobAssetParamEditorController : UserControl
    {
        /// <summary>
        /// Width of mainGrid from the last resize with both dimensions above zero. It stays 0 until
        /// then, and layoutKnobs does nothing while it is 0.
        /// </summary>
        private double mainGridLogicalWidth = 0;
        public string groupID = "";
        /// <summary>
        /// Width (Item1) and height (Item2) given to every knob view. Item1 is also used to center
        /// each knob in its slot.
        /// </summary>
        public (float, float) uIConfigurationData = (85, 110);
        /// <summary>
        /// Each view here is also a child of mainGrid. Entries are added and removed only at the
        /// end of the list.
        /// </summary>
        public List<(UserControl knobView, KnobController knobController)> knobs = new List<(UserControl knobView, KnobController knobController)>();

        private Size lastMainGridSize = new Size(0, 0);

        public KnobAssetParamEditorController()
        {
            InitializeComponent();
            // Layout is redone on every resize, because the slot widths depend on the grid's
            // width.
            mainGrid.SizeChanged += mainGridSizeChanged;
        }

        private void mainGridSizeChanged(object sender, SizeChangedEventArgs e)
        {
            if(e.NewSize.Height > 0)
            {
                // A zero width or an unchanged size is skipped, so layout runs only when there is
                // a real, new width.
                if((e.NewSize.Width > 0) && (e.PreviousSize != e.NewSize))
                {
                    mainGridLogicalWidth = e.NewSize.Width;
                    layoutKnobs();
                    lastMainGridSize = e.NewSize;
                }
            }
        }

        /// <summary>
        /// Does nothing when the data model has no parameters for the asset. Otherwise it matches
        /// the knob count to the number of continuous-knob parameters, binds them to knobs by
        /// position, and lays the row out.
        /// </summary>
        public void syncToAsset(string asset)
        {
            var assetParams = AppDataModel.Instance.assetParamsForAssetEngineID(asset);
            if(assetParams != null)
            {
                // Only the two continuous control types get a knob. The binding loop below applies
                // the same test, so both loops agree on the count.
                var numberOfSupportedParamsForAsset = 0;

                foreach (var assetParam in assetParams)
                {
                    if((assetParam.controlTypeIdentifier == (int)ParamControlUtils.ControlTypeIdentifier.continuousKnobOrSliderWithSwitch) ||
                        (assetParam.controlTypeIdentifier == (int)ParamControlUtils.ControlTypeIdentifier.continuousKnobOrSlider))
                    {
                        numberOfSupportedParamsForAsset++;
                    }
                }

                if(knobs.Count > numberOfSupportedParamsForAsset)
                {
                    //remove some knobs
                    var extraControlCount = knobs.Count - numberOfSupportedParamsForAsset;
                    // Knobs are taken off the end, so the remaining knobs keep their positions.
                    // For example, 5 knobs and 3 supported parameters removes the last 2.
                    for(var controlCount = extraControlCount; controlCount > 0; controlCount--)
                    {
                        mainGrid.Children.Remove(knobs[knobs.Count - 1].knobView);
                        knobs.RemoveAt(knobs.Count - 1);
                    }
                }
                else if(knobs.Count < numberOfSupportedParamsForAsset)
                {
                    //add some knobs
                    var neededKnobs = (numberOfSupportedParamsForAsset - knobs.Count );
                    for (var controlCount = neededKnobs; controlCount > 0; controlCount--)
                    {
                        // Each new knob comes from the app-specific factory for this asset. It is
                        // configured in the loop below, just like the reused knobs.
                        var newKnob = AppSpecificUtils.createKnobForAsset(asset);
                        knobs.Add(newKnob);
                        mainGrid.Children.Add(newKnob.knobView);
                    }
                }


                //clean up, then do layout
                
                var knobIndex = 0;
                // knobIndex advances only on supported parameters, so it stays below knobs.Count.
                // For example, parameters [knob, other, knob] go to knobs[0] and knobs[1].
                for(var paramIndex = 0; paramIndex < assetParams.Count; paramIndex++)
                {
                    if((assetParams[paramIndex].controlTypeIdentifier == (int)ParamControlUtils.ControlTypeIdentifier.continuousKnobOrSliderWithSwitch) ||
                        (assetParams[paramIndex].controlTypeIdentifier == (int)ParamControlUtils.ControlTypeIdentifier.continuousKnobOrSlider))
                    {
                        var knobConfigurationData = AppSpecificUtils.getKnobConfigurationData(asset, assetParams[paramIndex].engineID);

                        // The rotation range, snap angle and arc size are looked up per asset and
                        // parameter. The knob also receives this editor's groupID paired with its
                        // parameter.
                        knobs[knobIndex].knobController.configure(
                            knobConfigurationData.minRotDeg, 
                            knobConfigurationData.maxRotDeg, 
                            knobConfigurationData.snapRotDeg, 
                            knobConfigurationData.arcDimensions, 
                            new Tuple<string, AssetParam>(groupID, assetParams[paramIndex]));
                    
                        // New and reused knobs alike take on this editor's current enabled state.
                        if(this.IsEnabled)
                        {
                            knobs[knobIndex].knobController.enable();
                        }
                        else
                        {
                            knobs[knobIndex].knobController.disable();
                        }

                        knobIndex++;
                    }
                }

                layoutKnobs();
            }
        }

        public void syncToEngine()
        {
            for(var index = 0; index < knobs.Count; index++)
            {
                knobs[index].knobController.updateValuesFromEngine();
            }
        }

        public void enable()
        {
            // The editor's own IsEnabled is set as well, because syncToAsset reads it when it
            // binds knobs later.
            this.IsEnabled = true;
            for (var index = 0; index < knobs.Count; index++)
            {
                knobs[index].knobController.enable();
            }
        }

        public void disable()
        {
            this.IsEnabled = false;
            for (var index = 0; index < knobs.Count; index++)
            {
                knobs[index].knobController.disable();
            }
        }

        /// <summary>
        /// Disables only the first knob whose controller reports the given ID, then stops. With no
        /// match, nothing changes.
        /// </summary>
        public void disableKnobWithAssetEngineID(string assetEngineID)
        {
            foreach(var knobData in knobs)
            {
                if(knobData.knobController.getAssetEngineID() == assetEngineID)
                {
                    knobData.knobController.disable();
                    break;
                }
            }
        }

        /// <summary>
        /// The views stay in mainGrid and the knobs list is not cleared.
        /// </summary>
        public void unregisterAllControls()
        {
            foreach(var knobData in knobs)
            {
                ParamValueServer.Instance.unregisterContainer(knobData.knobController);
            }
        }

        /// <summary>
        /// Splits the grid width into equal slots, one per knob, and shifts each knob so its center
        /// sits at its slot's center; vertical placement is left to layout. For example, a width of
        /// 340 with two knobs 85 wide gives slots of 170, centers at 85 and 255, and X offsets of
        /// 42.5 and 212.5.
        /// </summary>
        private void layoutKnobs()
        {
            if (0 == mainGridLogicalWidth)
                return;

            if (knobs.Count > 0)
            {
                var knobActualBounds = knobs[0].knobView.TransformToVisual(mainGrid).TransformBounds(LayoutInformation.GetLayoutSlot(knobs[0].knobView));

                var knobCount = knobs.Count;
                var knobSlotSegmentWidth = mainGridLogicalWidth / knobCount;

                double nextX = 0;
                // need to know how many assets there are to display
                for (var knobIndex = 0; knobIndex < knobCount; knobIndex++)
                {
                    //position knob
                    nextX += knobSlotSegmentWidth;
                    double newX = nextX - knobSlotSegmentWidth/2;

                    TranslateTransform trans = new TranslateTransform();
                    // The offset is a render transform, measured from where layout placed the
                    // view, so it does not change the grid's own layout.
                    trans.X = newX - uIConfigurationData.Item1 / 2; //knob width gets centered on gridslotpoint
                    knobs[knobIndex].knobView.Width = uIConfigurationData.Item1;
                    knobs[knobIndex].knobView.Height = uIConfigurationData.Item2;
                    knobs[knobIndex].knobView.RenderTransform = trans;
                }
            }

        }
    }
}
