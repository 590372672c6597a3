/*
 * Converts between a control's position, the DSP parameter it drives and the text label shown for
 * it, and holds the string keys and int-backed enums that name images, layout values, transforms
 * and label formats. A control value becomes a param value through either a clamped linear map or
 * a two-segment EQ frequency curve, chosen by transform ID, and controlValueFromParamValue runs
 * the same math backwards with the ranges swapped. For labels, valueLabelTextFromControlValue
 * first derives a display value (for EQ transforms by passing the param value through a nine-entry
 * frequency table), then checks the Off flags against the raw control value, and finally picks a
 * formatter by display format ID. Every member is static and no method keeps state between calls.
 */
using System;
using System.Linq;

namespace WindowsCommon.Editor.SignalFlowItemEditor.ModelParamEditor
{
    /// <summary>
    /// Transform and format choices arrive as plain ints and are compared against the enum members
    /// below cast to int, so the enum numbering is part of the contract with callers.
    /// </summary>
    class ParamControlUtils
    {
        // image list (imageSetArray) keys
        public const string valueImageListKey = "valueImageListKey";
        /// <summary>
        /// Each key's string value equals its own name, so keys stay distinct exactly as long as
        /// the names do; the L, R and C suffixes give three separate keys per slider part.
        /// </summary>
        public const string sliderTrackImageKeyL = "sliderTrackImageKeyL";
        public const string sliderTrackImageKeyR = "sliderTrackImageKeyR";
        public const string sliderTrackImageKeyC = "sliderTrackImageKeyC";
        public const string sliderTrackHighlightImageKeyL = "sliderTrackHighlightImageKeyL";
        public const string sliderTrackHighlightImageKeyR = "sliderTrackHighlightImageKeyR";
        public const string sliderTrackHighlightImageKeyC = "sliderTrackHighlightImageKeyC";
        public const string sliderThumbImageKeyL = "sliderThumbImageKeyL";
        public const string sliderThumbImageKeyR = "sliderThumbImageKeyR";
        public const string sliderThumbImageKeyC = "sliderThumbImageKeyC";
        public const string tweakSliderTrackImageKeyL = "tweakSliderTrackImageKeyL";
        public const string tweakSliderTrackImageKeyR = "tweakSliderTrackImageKeyR";
        public const string tweakSliderTrackImageKeyC = "tweakSliderTrackImageKeyC";
        public const string tweakSliderTrackHighlightImageKey = "tweakSliderTrackHighlightImageKey";
        public const string tweakSliderThumbImageKey = "tweakSliderThumbImageKey";
        public const string tweakSettingsButtonImageKey = "tweakSettingsButtonImageKey";
        public const string sliderIncrementButtonImageKey = "sliderIncrementButtonImageKey";
        public const string sliderDecrementButtonImageKey = "sliderDecrementButtonImageKey";
        // label and slider layout (layoutParamsArray) keys
        public const string sliderChildrenMarginKey = "sliderChildrenMarginKey";
        /// <summary>
        /// Same naming rule as the image keys: the string value of each key is its own name.
        /// </summary>
        public const string sliderChildrenVerticalAlignmentKey = "sliderChildrenVerticalAlignmentKey";
        public const string sliderChildrenHeightKey = "sliderChildrenHeightKey";
        public const string sliderNameLabelVerticalAlignmentKey = "sliderNameLabelVerticalAlignmentKey";
        public const string sliderNameLabelMarginKey = "sliderNameLabelMarginKey";
        public const string sliderNameLabelFontSizeKey = "sliderNameLabelFontSizeKey";
        public const string sliderNameLabelFontColorKey = "sliderNameLabelFontColorKey";
        public const string sliderValueLabelVerticalAlignmentKey = "sliderValueLabelVerticalAlignmentKey";
        public const string sliderValueLabelMarginKey = "sliderValueLabelMarginKey";
        public const string sliderValueLabelFontSizeKey = "sliderValueLabelFontSizeKey";
        public const string sliderValueLabelFontColorKey = "sliderValueLabelFontColorKey";
        // editor layout (layoutParamsArray) keys
        public const string firstSlotTopLeftPointKey = "firstSlotTopLeftPointKey";
        /// <summary>
        /// These editor layout keys follow the same rule, with a value equal to the name, and are
        /// separate from the slider layout keys above.
        /// </summary>
        public const string verticalGapBetweenAssetEditorsKey = "verticalGapBetweenAssetEditorsKey";
        public const string minAssetEditorWidthKey = "minAssetEditorWidthKey";
        public const string maxAssetEditorWidthKey = "maxAssetEditorWidthKey";
        public const string minAssetEditorHeightKey = "minAssetEditorHeightKey";
        public const string maxAssetEditorHeightKey = "maxAssetEditorHeightKey";

        /// <summary>
        /// Members are numbered 0 to 5 in declaration order, so inserting or reordering members
        /// changes which member a stored int maps to.
        /// </summary>
        public enum ControlTypeIdentifier
        {
            discreteKnobOrSlider,
            discreteKnobOrSliderWithImageValue,
            continuousKnobOrSlider,
            continuousKnobOrSliderWithSwitch,
            button,
            sectionHeader
        };

        /// <summary>
        /// Numbered from empty as 0 to looper as 24 in declaration order; the same caution about
        /// reordering applies.
        /// </summary>
        public enum ImageListIdenfier
        {
            empty,
            generic,
            amp,
            ampHD,
            compressor,
            wah,
            delay,
            mod,
            stomp,
            synth,
            reverb,
            noteMod,
            noteDelay,
            modeButtonMod,
            modeButtonDelay,
            cabMic,
            tapTempo,
            genericRed,
            eQFreqAndQ,
            eQGain,
            eQShelf,
            eQProcesses,
            volume,
            fXLoop,
            looper
        };

        /// <summary>
        /// valueLabelTextFromControlValue switches on these values cast to int. none (0) has no
        /// case there, so it yields the label "Error", as does any int outside the list.
        /// </summary>
        public enum ValueDisplayFormatIdentifier
        {
            none,
            roundedInt,
            percent,
            dB,
            delayTime,
            modHz,
            slowFastSpeed,
            eQGain,
            eQHz,
            eQQ,
            multiHeadDelayHeads,
            bitsValue,
            wave,
            interval1,
            interval2,
            tempoBPM,
            variaxSetting,
            variaxTuningMode,
            variaxPickupModeFirehawk,
            variaxModel,
            variaxGenericSemitone,
            variaxSemitoneE,
            variaxSemitoneB,
            variaxSemitoneG,
            variaxSemitoneD,
            variaxSemitoneA,
            particleVerbCondition,
            smartHarmonyKey,
            smartHarmonyShift,
            smartHarmonyScale,
            dBFloat,
            firehawk1500SpeakerMode,
            firehawk1500LogicalWidth,
            globalEQGuitarOnly,
            microphoneDistance,
            cabSpeakerMode
        }

        /// <summary>
        /// The three value methods and displayValueFromControlValue compare transformID with these
        /// in order, linear as 0 through toneplayFamilyEQHiShelf as 4; any other int makes them
        /// return 0.
        /// </summary>
        public enum ValueTransformerIdentifier
        {
            linear,
            toneplayFamilyEQLoShelf,
            toneplayFamilyEQLoMid,
            toneplayFamilyEQHiMid,
            toneplayFamilyEQHiShelf
        }

        /*
        *  Value Conversion Methods
        */

        // returns a float
        public static float applyLinearTransformToControlValue(float controlVal, float xMin, float xMax, float yMin, float yMax)
        {
            // Maps controlVal from [xMin, xMax] onto [yMin, yMax] by proportion. Example:
            // controlVal 64 with x 0..127 and y 0..100 gives 64/127*100, about 50.39. If xMax
            // equals xMin the float division gives infinity, which the clamps below reduce to an
            // end of the range, or NaN for 0/0, which passes the clamps unchanged because every
            // NaN comparison is false.
            float yVal = ((controlVal - xMin) / (xMax - xMin)) * (yMax - yMin) + yMin;
            // The result is clamped into the output range whichever way it runs, so out-of-range
            // input never yields an out-of-range output. Example: controlVal 150 with x 0..127 and
            // y 0..100 computes about 118.1 and returns 100.
            if (yMin < yMax)
            {
                if (yVal < yMin)
                {
                    yVal = yMin;
                }
                if (yVal > yMax)
                {
                    yVal = yMax;
                }
            }
            else
            {
                // Inverted output range, where yMin is the larger end: the clamp bounds swap
                // roles. Example: y from 100 down to 0, controlVal 0 gives 100, and controlVal 200
                // with x 0..127 computes about -57.5 and returns 0.
                if (yVal > yMin)
                {
                    yVal = yMin;
                }
                if (yVal < yMax)
                {
                    yVal = yMax;
                }
            }
            return yVal;
        }

        /// <summary>
        /// Each scale is the fraction of the DSP param range reached at the apex of the two-segment
        /// curve in applyEQFreqDSPCurveTransformWithScaleFactor; one is used per EQ band transform.
        /// </summary>
        public const float lowShelfEQScale = 0.312674f;
        public const float lowMidEQScale = 0.398429f;
        public const float highMidEQScale = 0.172006f;
        public const float highShelfEQScale = 0.586351f;

        /// <summary>
        /// Piecewise-linear curve of two segments that meet at an apex, at 0.503937 of the control
        /// range and at scaleFactor of the param range. With toDSP true, x is a control value and
        /// the ranges are control then param; with toDSP false, callers pass the param range first
        /// and the control range second, and the same apex points give the exact inverse.
        /// </summary>
        public static float applyEQFreqDSPCurveTransformWithScaleFactor(float scaleFactor, float x,
                                        float xMin, float xMax, float yMin, float yMax, bool toDSP)
        {
            float yVal = 0;

            if (toDSP)
            { // converting from x control value to y DSP param value
                float xRangeApexFraction = 0.503937f;
                // With a control range of 0..127 the control apex is 0.503937*127, about 64.0;
                // with a param range of 0..1 and the low shelf scale, the param apex is 0.312674.
                float xRangeApexVal = xRangeApexFraction * (xMax - xMin) + xMin;
                float yRangeApexVal = scaleFactor * (yMax - yMin) + yMin;

                // The apex itself goes to the first segment, but both segments give yRangeApexVal
                // there, so the curve has no jump. Each segment is clamped on its own, so x below
                // xMin returns yMin and x above xMax returns yMax.
                if (x <= xRangeApexVal)
                {
                    // Example, low shelf, control 0..127, param 0..1: control 32 gives
                    // 32/64*0.312674, about 0.1563.
                    yVal = applyLinearTransformToControlValue(x, xMin, xRangeApexVal, yMin, yRangeApexVal);
                }
                else
                {
                    // Example, same ranges: control 96 gives 0.312674 + (96-64)/63*(1-0.312674),
                    // about 0.6618; control 127 gives exactly 1.
                    yVal = applyLinearTransformToControlValue(x, xRangeApexVal, xMax, yRangeApexVal, yMax);
                }
            }
            else
            {
                // converting from DSP param value x, to control value y
                float yRangeApexVal = scaleFactor * (xMax - xMin) + xMin;
                // The variable names follow the forward direction. Here yRangeApexVal is the apex
                // on the param side, which is x's range, and xRangeApexVal is the apex on the
                // control side, which is the output range.
                float xRangeApexVal = 0.503937f * (yMax - yMin) + yMin;

                // Example inverse, low shelf, param 0..1, control 0..127: param 0.156337 falls in
                // the first segment and maps back to about control 32.
                if (x <= yRangeApexVal)
                {
                    yVal = applyLinearTransformToControlValue(x, xMin, yRangeApexVal, yMin, xRangeApexVal);
                }
                else
                {
                    yVal = applyLinearTransformToControlValue(x, yRangeApexVal, xMax, xRangeApexVal, yMax);
                }
            }

            return yVal;
        }

        /// <summary>
        /// Nine display frequencies per band, indexed 0 to 8, so
        /// applyEQFreqDisplayCurveTransformToDSPValue sees eight equal-width segments of the 0..1
        /// param range. The low shelf steps evenly by 80; the other tables have uneven steps.
        /// </summary>
        public static readonly float[] lowShelfEQFreqTable = new[]
        {
            50.0f,
            130.0f,
            210.0f,
            290.0f,
            370.0f,
            450.0f,
            530.0f,
            610.0f,
            690.0f
        };

        /// <summary>
        /// Same nine-entry layout; the index arithmetic in
        /// applyEQFreqDisplayCurveTransformToDSPValue reads table[8] directly, so every table must
        /// have at least nine entries.
        /// </summary>
        public static readonly float[] lowMidEQFreqTable = new[]
        {
            50.0f,
            130.0f,
            290.0f,
            450.0f,
            1250.0f,
            2050.0f,
            2850.0f,
            4450.0f,
            6050.0f
        };

        public static readonly float[] highMidEQFreqTable = new[]
        {
            100.0f,
            900.0f,
            1700.0f,
            3300.0f,
            4900.0f,
            6500.0f,
            8100.0f,
            9700.0f,
            11300.0f
        };

        public static readonly float[] hiShelfEQFreqTable = new[]
        {
            500.0f,
            900.0f,
            1300.0f,
            2100.0f,
            2900.0f,
            4500.0f,
            6100.0f,
            7700.0f,
            9300.0f
        };

        /// <summary>
        /// Converts between a DSP param value in 0..1 and a display value by linear interpolation
        /// between adjacent entries of a nine-entry table. With toDisplay true, x is the param
        /// value; with toDisplay false, x is a display value and the result is the param value.
        /// </summary>
        public static float applyEQFreqDisplayCurveTransformToDSPValue(float x, float[] table, bool toDisplay)
        {
            float yVal = 0;

            if (toDisplay)
            {
                // control to DSP transform applied by caller...
                // converting from x DSP param value to y display value
                if (x >= 1.0f)
                {
                    // Any x of 1 or more shows the last table entry.
                    yVal = table[8];
                }
                else
                {
                    // Negative x is clipped to 0 and shows table[0]. A NaN also ends up here,
                    // because both comparisons are false, and is treated as 0.
                    float xClipped = x >= 0.0f ? x : 0.0f;
                    float tableIdxNoFractionPart;
                    float tableIdxFractionalOnlyPart;
                    // Scaling by 8 turns x into a segment index plus a fraction. Because x is
                    // below 1 here, xScaled is in [0, 8), the floor is at most 7, and index+1 is
                    // at most 8.
                    float xScaled = xClipped * 8;
                    tableIdxNoFractionPart = (float)Math.Floor((double)xScaled);
                    tableIdxFractionalOnlyPart = xScaled - tableIdxNoFractionPart;
                    if (tableIdxNoFractionPart < 9 && tableIdxNoFractionPart >= 0)
                    {
                        float yIdxMinus1 = table[(int)(tableIdxNoFractionPart)];
                        float yIdx = table[(int)(tableIdxNoFractionPart + 1)];
                        // Example, low shelf table, x 0.312674: xScaled about 2.5014, index 2,
                        // fraction about 0.5014, so 210 + 0.5014*(290-210), about 250.1.
                        yVal = yIdxMinus1 + tableIdxFractionalOnlyPart * (yIdx - yIdxMinus1);
                    }
                }
            }
            else
            {
                // converting from display value x, to DSP param value y
                int segmentIndex = 8;
                float segmentLow = 0;
                float segmentHigh = 0;
                int i;

                // Scans segments in order and takes the first whose two ends enclose x. If none
                // does, because x is above or below every segment, segmentIndex keeps its initial
                // 8, the fraction stays 0 and the result is 8/8 = 1.
                for (i = 1; i < 9; i++)
                {
                    // Taking the min and max of each pair lets a segment match even if a table
                    // were to descend.
                    segmentLow = table[i - 1] < table[i] ? table[i - 1] : table[i];
                    segmentHigh = table[i - 1] >= table[i] ? table[i - 1] : table[i];
                    // A value on a shared boundary matches the lower segment first. Example: 210
                    // in the low shelf table matches segment 1 (130..210) with fraction 1, giving
                    // 2/8, which is the same as the start of segment 2.
                    if (x >= segmentLow && x <= segmentHigh)
                    {
                        segmentIndex = i - 1;
                        break;
                    }
                }
                float tableIdxFractionPart = 0.0f;
                if (segmentIndex < 8)
                {
                    // Equal adjacent entries would divide by zero, so the fraction stays 0 and the
                    // segment's start index is returned.
                    if (table[segmentIndex] != table[segmentIndex + 1])
                    {
                        tableIdxFractionPart = (x - table[segmentIndex]) / (table[segmentIndex + 1] - table[segmentIndex]);
                    }
                }

                // Example, low shelf table, x 250: segment 2 (210..290), fraction 40/80 = 0.5,
                // result 2.5/8 = 0.3125.
                yVal = (segmentIndex + tableIdxFractionPart) / 8;
            }

            return yVal;
        }

        /// <summary>
        /// Produces the number shown in a control's label. The linear transform maps the control
        /// range straight onto the display range. The EQ transforms ignore minDisplayVal and
        /// maxDisplayVal: they convert control to DSP param value with the band's apex scale, then
        /// param to frequency through the band's table.
        /// </summary>
        public static float displayValueFromControlValue(float controlValue, int transformID,
                                        float minControlVal, float maxControlVal, float minDisplayVal, float maxDisplayVal,
                                        float minParamValue, float maxParamValue)
        {
            if (transformID == (int)ValueTransformerIdentifier.linear)
            {
                return applyLinearTransformToControlValue(controlValue, minControlVal, maxControlVal,
                    minDisplayVal, maxDisplayVal);
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQLoShelf)
            {
                // Example: control 64 with control 0..127 and param 0..1 gives a param value of
                // about 0.3127 and a display value of about 250.1 Hz. The param value reaches the
                // table unscaled, so the table step clips it to 0..1 whatever minParamValue and
                // maxParamValue are.
                return applyEQFreqDisplayCurveTransformToDSPValue(applyEQFreqDSPCurveTransformWithScaleFactor(
                    ParamControlUtils.lowShelfEQScale,
                    controlValue, minControlVal, maxControlVal,
                    minParamValue, maxParamValue, true),
                    ParamControlUtils.lowShelfEQFreqTable, true);    // control to DSP transform
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQLoMid)
            {
                return applyEQFreqDisplayCurveTransformToDSPValue(applyEQFreqDSPCurveTransformWithScaleFactor(
                    ParamControlUtils.lowMidEQScale,
                    controlValue, minControlVal, maxControlVal,
                    minParamValue, maxParamValue, true),
                    ParamControlUtils.lowMidEQFreqTable, true);    // control to DSP transform
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQHiMid)
            {
                return applyEQFreqDisplayCurveTransformToDSPValue(applyEQFreqDSPCurveTransformWithScaleFactor(
                    ParamControlUtils.highMidEQScale,
                    controlValue, minControlVal, maxControlVal,
                    minParamValue, maxParamValue, true),
                    ParamControlUtils.highMidEQFreqTable, true);    // control to DSP transform
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQHiShelf)
            {
                return applyEQFreqDisplayCurveTransformToDSPValue(applyEQFreqDSPCurveTransformWithScaleFactor(
                    ParamControlUtils.highShelfEQScale,
                    controlValue, minControlVal, maxControlVal,
                    minParamValue, maxParamValue, true),
                    ParamControlUtils.hiShelfEQFreqTable, true);    // control to DSP transform
            }

            // A transformID outside ValueTransformerIdentifier returns 0 as the display value.
            return 0;
        }

        /// <summary>
        /// Control value to the DSP param value that is sent on, without the display table. Linear
        /// clamps into the param range; the EQ transforms use the two-segment curve with the band's
        /// scale. An unknown transformID returns 0.
        /// </summary>
        public static float paramValueFromControlValue(float controlValue, int transformID,
                                    float minControlVal, float maxControlVal, float minParamValue, float maxParamValue)
        {
            if (transformID == (int)ValueTransformerIdentifier.linear)
            {
                return applyLinearTransformToControlValue(controlValue, minControlVal, maxControlVal,
                                                minParamValue, maxParamValue);
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQLoShelf)
            {
                // Example: low shelf with control 0..127 and param 0..1, control 64 returns about
                // 0.3127, the band's apex scale.
                return applyEQFreqDSPCurveTransformWithScaleFactor(ParamControlUtils.lowShelfEQScale,
                                            controlValue, minControlVal, maxControlVal, minParamValue, maxParamValue, true);    // control to DSP transform
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQLoMid)
            {
                return applyEQFreqDSPCurveTransformWithScaleFactor(ParamControlUtils.lowMidEQScale,
                                            controlValue, minControlVal, maxControlVal, minParamValue, maxParamValue, true);    // control to DSP transform
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQHiMid)
            {
                return applyEQFreqDSPCurveTransformWithScaleFactor(ParamControlUtils.highMidEQScale,
                                            controlValue, minControlVal, maxControlVal, minParamValue, maxParamValue, true);    // control to DSP transform
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQHiShelf)
            {
                return applyEQFreqDSPCurveTransformWithScaleFactor(ParamControlUtils.highShelfEQScale,
                                            controlValue, minControlVal, maxControlVal, minParamValue, maxParamValue, true);    // control to DSP transform
            }

            return 0;
        }

        /// <summary>
        /// Inverse of paramValueFromControlValue, used to place a control for a known param value.
        /// An unknown transformID returns 0, which is also a valid control position.
        /// </summary>
        public static float controlValueFromParamValue(float paramValue, int transformID,
                                      float minControlVal, float maxControlVal, float minParamValue, float maxParamValue)
        {
            if (transformID == (int)ValueTransformerIdentifier.linear)
            {
                // Param and control ranges are passed in swapped order, so the same clamped linear
                // map runs backwards.
                return applyLinearTransformToControlValue(paramValue, minParamValue, maxParamValue,
                    minControlVal, maxControlVal);
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQLoShelf)
            {
                // The param range goes first and toDSP is false, so the curve's reverse branch
                // treats x as a param value and returns a control value.
                return applyEQFreqDSPCurveTransformWithScaleFactor(ParamControlUtils.lowShelfEQScale,
                                            paramValue, minParamValue, maxParamValue, minControlVal, maxControlVal, false);    // DSP to control transform
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQLoMid)
            {
                return applyEQFreqDSPCurveTransformWithScaleFactor(ParamControlUtils.lowMidEQScale,
                                            paramValue, minParamValue, maxParamValue, minControlVal, maxControlVal, false);    // DSP to control transform
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQHiMid)
            {
                return applyEQFreqDSPCurveTransformWithScaleFactor(ParamControlUtils.highMidEQScale,
                                            paramValue, minParamValue, maxParamValue, minControlVal, maxControlVal, false); // DSP to control transform
            }
            else if (transformID == (int)ValueTransformerIdentifier.toneplayFamilyEQHiShelf)
            {
                return applyEQFreqDSPCurveTransformWithScaleFactor(ParamControlUtils.highShelfEQScale,
                                            paramValue, minParamValue, maxParamValue, minControlVal, maxControlVal, false);    // DSP to control transform
            }

            return 0;
        }

        /// <summary>
        /// Builds the label text for a control position: a display value from
        /// displayValueFromControlValue, then Off if the position sits at an end flagged as Off,
        /// otherwise the number formatted by displayTransformID with its units. unitsStr is not
        /// read here; every unit comes from the formatter chosen.
        /// </summary>
        public static string valueLabelTextFromControlValue(float controlValue, int transformID,
                                            float minControlVal, float maxControlVal, float minDisplayVal, float maxDisplayVal,
                                            float minParamValue, float maxParamValue,
                                            bool minControlValueIsOff, bool maxControlValueIsOff,
                                            int displayTransformID, string unitsStr)
        {
            // The display value is computed before the Off checks, so it is computed even when the
            // label ends up as Off.
            float valueForAppend = displayValueFromControlValue(controlValue, transformID, minControlVal, maxControlVal,
                                        minDisplayVal, maxDisplayVal, minParamValue, maxParamValue);

            // Stays "Error" only if a path below does not assign a value; the switch's default
            // also sets it.
            string returnVal = "Error";
            // Off tests use the raw control value, not the display value. A control at or below
            // its minimum reads Off when minControlValueIsOff is set, and the min check runs
            // first, so it wins if both flags apply to the same value.
            if (minControlValueIsOff && controlValue <= minControlVal)
            {
                returnVal = "Off";
            }
            else if (maxControlValueIsOff && controlValue >= maxControlVal)
            {
                returnVal = "Off";
            }
            else
            {
                // Each case hands the display value to one formatter; the list formatters round it
                // to an index first, so the display value must already lie on whole steps of the
                // list.
                switch (displayTransformID)
                {
                    case (int)ValueDisplayFormatIdentifier.roundedInt:
                        returnVal = roundedIntStringWithFloatValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.percent:
                        returnVal = roundedIntAsPercentageStringWithValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.dB:
                        returnVal = roundedIntAsDecibelStringWithValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.dBFloat:
                        returnVal = floatAsDecibelStringWithValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.delayTime:
                        returnVal = roundedIntAsMillisecondStringWithValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.modHz:
                        returnVal = floatAsModHzStringWithValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.slowFastSpeed:
                        returnVal = speedStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.eQGain:
                        returnVal = eQGainStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.eQHz:
                        returnVal = eQHzStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.eQQ:
                        returnVal = eQQStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.multiHeadDelayHeads:
                        returnVal = headsStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.bitsValue:
                        returnVal = bitsStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.wave:
                        returnVal = waveStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.interval1:
                        returnVal = interval1StringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.interval2:
                        returnVal = interval2StringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.tempoBPM:
                        returnVal = bPMTempoStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.variaxSetting:
                        returnVal = variaxSettingStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.variaxTuningMode:
                        returnVal = variaxTuningModeStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.variaxPickupModeFirehawk:
                        returnVal = magOrModelStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.variaxModel:
                        returnVal = variaxModelStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.variaxGenericSemitone:
                        returnVal = variaxSemitoneStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.variaxSemitoneE:
                        returnVal = variaxStringESemitoneStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.variaxSemitoneB:
                        returnVal = variaxStringBSemitoneStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.variaxSemitoneG:
                        returnVal = variaxStringGSemitoneStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.variaxSemitoneD:
                        returnVal = variaxStringDSemitoneStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.variaxSemitoneA:
                        returnVal = variaxStringASemitoneStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.particleVerbCondition:
                        returnVal = particleVerbConditionStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.smartHarmonyKey:
                        returnVal = smartHarmonyKeyStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.smartHarmonyShift:
                        returnVal = smartHarmonyShiftStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.smartHarmonyScale:
                        returnVal = smartHarmonyScaleStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.firehawk1500SpeakerMode:
                        returnVal = firehawk1500SpeakerModeStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.firehawk1500LogicalWidth:
                        returnVal = firehawk1500LogicWidthStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.globalEQGuitarOnly:
                        returnVal = globalEQGuitarOnlyStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.microphoneDistance:
                        returnVal = microphoneDistanceStringForValue(valueForAppend);
                        break;
                    case (int)ValueDisplayFormatIdentifier.cabSpeakerMode:
                        returnVal = cabSpeakerModeStringForValue(valueForAppend);
                        break;
                    // Reached for ValueDisplayFormatIdentifier.none and for any int not in the
                    // enum.
                    default:
                        returnVal = "Error";
                        break;
                }
            }

            return returnVal;
        }

        /// <summary>
        /// Rounds half away from zero, since the int cast truncates toward zero. Examples: 2.5
        /// becomes 3.0 and then 3; -2.5 becomes -3.0 and then -3; -2.4 becomes -2.9 and then -2.
        /// </summary>
        private static string roundedIntStringWithFloatValue(float value)
        {
            float valueToRound;
            if (value < 0.0f)
                valueToRound = value - 0.5f;
            else
                valueToRound = value + 0.5f;
            return ((int)valueToRound).ToString();
        }

        private static string roundedIntAsPercentageStringWithValue(float value)
        {
            // Example: 49.6 gives "50 %", with a space before the sign.
            return roundedIntStringWithFloatValue(value) + " %";
        }

        private static string roundedIntAsDecibelStringWithValue(float value)
        {
            return roundedIntStringWithFloatValue(value) + " dB";
        }

        private static string floatAsDecibelStringWithValue(float value)
        {
            // "n1" is the standard numeric format with one decimal and group separators from the
            // current culture, so 1234.56 reads 1,234.6 dB under en-US.
            return value.ToString("n1") + " dB";
        }

        private static string roundedIntAsMillisecondStringWithValue(float value)
        {
            // Example: 350.4 gives "350 ms".
            return roundedIntStringWithFloatValue(value) + " ms";
        }

        private static string floatAsModHzStringWithValue(float value)
        {
            // Two decimals, in the same culture-dependent "n" format: 0.5 gives "0.50 Hz".
            return value.ToString("n2") + " Hz";
        }

        private static string speedStringForValue(float value)
        {
            // Only values strictly above 0.5 read Fast; 0.5 itself reads Slow.
            if (value > 0.5f)
            {
                return "Fast";
            }
            return "Slow";
        }

        private static string eQGainStringForValue(float value)
        {
            float valueToDisplay = 0;
            // Snaps values within ±0.05 of zero to exactly zero before formatting, so 0.04 and
            // -0.04 both show 0.0 dB; at exactly ±0.05 the value is kept and formatted as is.
            if (value > -0.05f && value < 0.05f)
                valueToDisplay = 0;
            else
                valueToDisplay = value;
            return valueToDisplay.ToString("n1") + " dB";
        }

        private static string eQHzStringForValue(float value)
        {
            // Values of 1000 or more show in kHz with one decimal: 11300 gives 11.3 kHz.
            if (value >= 1000f)
            {
                return (value / 1000f).ToString("n1") + " kHz";
            }
            // Below 1000 the value is rounded half up and shown in Hz: 250.1 gives "250 Hz", while
            // 999.6 gives "1000 Hz" because the kHz check came before rounding.
            return ((int)(value + 0.5f)).ToString() + " Hz";
        }

        private static string eQQStringForValue(float value)
        {
            // Q is shown with one decimal and no units, in the culture-dependent "n1" format.
            return value.ToString("n1");
        }

        private static string headsStringForValue(float value)
        {
            // Nine entries indexed 0 to 8; a display value of 2.6 rounds to 3 and gives "-23-".
            string[] headNamesArray = {
                "12--",
                "1-3-",
                "1--4",
                "-23-",
                "123-",
                "12-4",
                "1-34",
                "-234",
                "1234"
            };

            // Adding 0.5 and truncating rounds half up for non-negative values; the same pattern
            // is used by every array lookup below.
            int indexForValue = (int)(value + 0.5);
            if (indexForValue < headNamesArray.Length)
            {
                return headNamesArray[indexForValue];
            }
            // Any index past the end of the array gives "???" instead of throwing.
            return "???";
        }

        private static string bitsStringForValue(float value)
        {
            // Index 0 gives "12" and each higher index one fewer, down to "4" at index 8.
            string[] bitsNamesArray = {
                "12",
                "11",
                "10",
                "9",
                "8",
                "7",
                "6",
                "5",
                "4"
            };

            int indexForValue = (int)(value + 0.5);
            if (indexForValue < bitsNamesArray.Length)
            {
                return bitsNamesArray[indexForValue];
            }
            return "???";
        }

        private static string waveStringForValue(float value)
        {
            // Only eight entries, so a value that rounds to 8 or more gives "???".
            string[] waveNamesArray = {
                "Wave 1",
                "Wave 2",
                "Wave 3",
                "Wave 4",
                "Wave 5",
                "Wave 6",
                "Wave 7",
                "Wave 8"
            };

            int indexForValue = (int)(value + 0.5);
            if (indexForValue < waveNamesArray.Length)
            {
                return waveNamesArray[indexForValue];
            }
            return "???";
        }

        private static string interval1StringForValue(float value)
        {
            // Nine entries with "unison" at index 4, so a display range of 0 to 8 centres on
            // unison.
            string[] interval1NamesArray = {
                "-1 oct",
                "-maj6th",
                "-min6th",
                "-4th",
                "unison",
                "min3rd",
                "maj3rd",
                "5th",
                "1oct"
            };

            int indexForValue = (int)(value + 0.5);
            if (indexForValue < interval1NamesArray.Length)
            {
                return interval1NamesArray[indexForValue];
            }
            return "???";
        }

        private static string interval2StringForValue(float value)
        {
            // Same layout as interval1: nine entries with "unison" at index 4, but a different set
            // of steps on each side.
            string[] interval2NamesArray = {
                "-1 oct",
                "-5th",
                "-4th",
                "-maj2nd",
                "unison",
                "4th",
                "5th",
                "min7th",
                "1oct"
            };

            int indexForValue = (int)(value + 0.5);
            if (indexForValue < interval2NamesArray.Length)
            {
                return interval2NamesArray[indexForValue];
            }
            return "???";
        }

        private static string bPMTempoStringForValue(float value)
        {
            // Tempo with one decimal: 120 gives "120.0 BPM".
            return value.ToString("n1") + " BPM";
        }

        private static string magOrModelStringForValue(float value)
        {
            // Exact float comparison with no rounding, so 0 reads Magnetic but 0.3 reads Model.
            if (value == 0)
            {
                return "Magnetic";
            }
            return "Model";
        }

        private static string globalEQGuitarOnlyStringForValue(float value)
        {
            // Exact comparison: only a value of exactly 0 reads All Signals.
            if (value == 0)
            {
                return "All Signals";
            }
            return "Only Guitar Signal";
        }

        private static string microphoneDistanceStringForValue(float value)
        {
            // The custom "0.0" format keeps one decimal without group separators and is followed
            // by a space and a double quote: 2.25 gives a label of 2.3 or 2.2 followed by the
            // quote, depending on float rounding; 3 gives 3.0 followed by the quote.
            return value.ToString("0.0") + " \"";
        }

        private static string cabSpeakerModeStringForValue(float value)
        {
            // Exact comparison: only 0 reads Classic, and any other value reads Full Range.
            if (value == 0)
            {
                return "Classic";
            }
            return "Full Range";
        }

        private static string variaxSettingStringForValue(float value)
        {
            // Exact comparison against 0, the same as the other two-choice formatters.
            if (value == 0)
            {
                return "Variax";
            }
            return "Firehawk";
        }

        private static string variaxTuningModeStringForValue(float value)
        {
            // Gives the same two strings, by the same exact zero test, as
            // variaxSettingStringForValue.
            if (value == 0)
            {
                return "Variax";
            }
            return "Firehawk";
        }

        private static string variaxSemitoneStringForValue(float value)
        {
            // 25 entries, so the display value is the offset plus 12: 0 gives "-12", 12 gives "0"
            // and 24 gives "+12".
            string[] arrayForSemitinesOffsets = {
                "-12",
                "-11",
                "-10",
                "-9",
                "-8",
                "-7",
                "-6",
                "-5",
                "-4",
                "-3",
                "-2",
                "-1",
                "0",
                "+1",
                "+2",
                "+3",
                "+4",
                "+5",
                "+6",
                "+7",
                "+8",
                "+9",
                "+10",
                "+11",
                "+12" };

            int indexForValue = (int)(value + 0.5);
            if (indexForValue < arrayForSemitinesOffsets.Length)
            {
                return arrayForSemitinesOffsets[indexForValue];
            }
            return "???";
        }

        private static string variaxStringESemitoneStringForValue(float value)
        {
            // Same 0 to 24 indexing as the generic list, with the note name in parentheses; index
            // 12 is "0 (E)" and each step moves one semitone.
            string[] arrayForSemitinesOffsets = {
                "-12 (E)",
                "-11 (F)",
                "-10 (F#)",
                "-9 (G)",
                "-8 (G#)",
                "-7 (A)",
                "-6 (A#)",
                "-5 (B)",
                "-4 (C)",
                "-3 (C#)",
                "-2 (D)",
                "-1 (D#)",
                "0 (E)",
                "+1 (F)",
                "+2 (F#)",
                "+3 (G)",
                "+4 (G#)",
                "+5 (A)",
                "+6 (A#)",
                "+7 (B)",
                "+8 (C)",
                "+9 (C#)",
                "+10 (D)",
                "+11 (D#)",
                "+12 (E)" };

            int indexForValue = (int)(value + 0.5);
            if (indexForValue < arrayForSemitinesOffsets.Length)
            {
                return arrayForSemitinesOffsets[indexForValue];
            }
            return "???";
        }

        private static string variaxStringBSemitoneStringForValue(float value)
        {
            // Same layout, with index 12 as "0 (B)".
            string[] arrayForSemitinesOffsets = {
                "-12 (B)",
                "-11 (C)",
                "-10 (C#)",
                "-9 (D)",
                "-8 (D#)",
                "-7 (E)",
                "-6 (F)",
                "-5 (F#)",
                "-4 (G)",
                "-3 (G#)",
                "-2 (A)",
                "-1 (A#)",
                "0 (B)",
                "+1 (C)",
                "+2 (C#)",
                "+3 (D)",
                "+4 (D#)",
                "+5 (E)",
                "+6 (F)",
                "+7 (F#)",
                "+8 (G)",
                "+9 (G#)",
                "+10 (A)",
                "+11 (A#)",
                "+12 (B)" };

            int indexForValue = (int)(value + 0.5);
            if (indexForValue < arrayForSemitinesOffsets.Length)
            {
                return arrayForSemitinesOffsets[indexForValue];
            }
            return "???";
        }

        private static string variaxStringGSemitoneStringForValue(float value)
        {
            // Same layout, with index 12 as "0 (G)".
            string[] arrayForSemitinesOffsets = {
                "-12 (G)",
                "-11 (G#)",
                "-10 (A)",
                "-9 (A#)",
                "-8 (B)",
                "-7 (C)",
                "-6 (C#)",
                "-5 (D)",
                "-4 (D#)",
                "-3 (E)",
                "-2 (F)",
                "-1 (F#)",
                "0 (G)",
                "+1 (G#)",
                "+2 (A)",
                "+3 (A#)",
                "+4 (B)",
                "+5 (C)",
                "+6 (C#)",
                "+7 (D)",
                "+8 (D#)",
                "+9 (E)",
                "+10 (F)",
                "+11 (F#)",
                "+12 (G)" };

            int indexForValue = (int)(value + 0.5);
            if (indexForValue < arrayForSemitinesOffsets.Length)
            {
                return arrayForSemitinesOffsets[indexForValue];
            }
            return "???";
        }

        private static string variaxStringDSemitoneStringForValue(float value)
        {
            // Same layout, with index 12 as "0 (D)".
            string[] arrayForSemitinesOffsets = {
                "-12 (D)",
                "-11 (D#)",
                "-10 (E)",
                "-9 (F)",
                "-8 (F#)",
                "-7 (G)",
                "-6 (G#)",
                "-5 (A)",
                "-4 (A#)",
                "-3 (B)",
                "-2 (C)",
                "-1 (C#)",
                "0 (D)",
                "+1 (D#)",
                "+2 (E)",
                "+3 (F)",
                "+4 (F#)",
                "+5 (G)",
                "+6 (G#)",
                "+7 (A)",
                "+8 (A#)",
                "+9 (B)",
                "+10 (C)",
                "+11 (C#)",
                "+12 (D)" };

            int indexForValue = (int)(value + 0.5);
            if (indexForValue < arrayForSemitinesOffsets.Length)
            {
                return arrayForSemitinesOffsets[indexForValue];
            }
            return "???";
        }

        private static string variaxStringASemitoneStringForValue(float value)
        {
            // Same layout, with index 12 as "0 (A)".
            string[] arrayForSemitinesOffsets = {
                "-12 (A)",
                "-11 (A#)",
                "-10 (B)",
                "-9 (C)",
                "-8 (C#)",
                "-7 (D)",
                "-6 (D#)",
                "-5 (E)",
                "-4 (F)",
                "-3 (F#)",
                "-2 (G)",
                "-1 (G#)",
                "0 (A)",
                "+1 (A#)",
                "+2 (B)",
                "+3 (C)",
                "+4 (C#)",
                "+5 (D)",
                "+6 (D#)",
                "+7 (E)",
                "+8 (F)",
                "+9 (F#)",
                "+10 (G)",
                "+11 (G#)",
                "+12 (A)" };

            int indexForValue = (int)(value + 0.5);
            if (indexForValue < arrayForSemitinesOffsets.Length)
            {
                return arrayForSemitinesOffsets[indexForValue];
            }
            return "???";
        }

        private static string variaxModelStringForValue(float value)
        {
            // Rounds half away from zero before choosing a model, so 6.5 gives 7.
            int roundedIntVal = (int)(value < 0 ? value - 0.5 : value + 0.5);
            // Position within a group of five, from 1 to 5.
            int modelStringIndexForValue = (roundedIntVal % 5) + 1;
            // The suffix counts down within each group: the first value of a group gets 5 and the
            // last gets 1. Example: 7 gives 7%5 = 2, position 3, suffix 3, "T-Model 3"; 5 gives
            // position 1 and "T-Model 5".
            int inverseIndexForModelStringSuffix = 5 - modelStringIndexForValue + 1;

            string modelNumberSuffix = inverseIndexForModelStringSuffix.ToString();

            // Twelve groups of five consecutive values cover 0 to 59; the group picks the name and
            // the suffix computed above picks the number.
            switch (roundedIntVal)
            {
                // custom 1
                case 0:
                    return "Custom 1-" + modelNumberSuffix;
                case 1:
                    return "Custom 1-" + modelNumberSuffix;
                case 2:
                    return "Custom 1-" + modelNumberSuffix;
                case 3:
                    return "Custom 1-" + modelNumberSuffix;
                case 4:
                    return "Custom 1-" + modelNumberSuffix;
                // t custom
                case 5:
                    return "T-Model " + modelNumberSuffix;
                case 6:
                    return "T-Model " + modelNumberSuffix;
                case 7:
                    return "T-Model " + modelNumberSuffix;
                case 8:
                    return "T-Model " + modelNumberSuffix;
                case 9:
                    return "T-Model " + modelNumberSuffix;
                //  spank
                case 10:
                    return "Spank " + modelNumberSuffix;
                case 11:
                    return "Spank " + modelNumberSuffix;
                case 12:
                    return "Spank " + modelNumberSuffix;
                case 13:
                    return "Spank " + modelNumberSuffix;
                case 14:
                    return "Spank " + modelNumberSuffix;
                // lester
                case 15:
                    return "Lester " + modelNumberSuffix;
                case 16:
                    return "Lester " + modelNumberSuffix;
                case 17:
                    return "Lester " + modelNumberSuffix;
                case 18:
                    return "Lester " + modelNumberSuffix;
                case 19:
                    return "Lester " + modelNumberSuffix;
                // special
                case 20:
                    return "Special " + modelNumberSuffix;
                case 21:
                    return "Special " + modelNumberSuffix;
                case 22:
                    return "Special " + modelNumberSuffix;
                case 23:
                    return "Special " + modelNumberSuffix;
                case 24:
                    return "Special " + modelNumberSuffix;
                // rbilly
                case 25:
                    return "R-Billy " + modelNumberSuffix;
                case 26:
                    return "R-Billy " + modelNumberSuffix;
                case 27:
                    return "R-Billy " + modelNumberSuffix;
                case 28:
                    return "R-Billy " + modelNumberSuffix;
                case 29:
                    return "R-Billy " + modelNumberSuffix;
                // chime
                case 30:
                    return "Chime " + modelNumberSuffix;
                case 31:
                    return "Chime " + modelNumberSuffix;
                case 32:
                    return "Chime " + modelNumberSuffix;
                case 33:
                    return "Chime " + modelNumberSuffix;
                case 34:
                    return "Chime " + modelNumberSuffix;
                // semi
                case 35:
                    return "Semi " + modelNumberSuffix;
                case 36:
                    return "Semi " + modelNumberSuffix;
                case 37:
                    return "Semi " + modelNumberSuffix;
                case 38:
                    return "Semi " + modelNumberSuffix;
                case 39:
                    return "Semi " + modelNumberSuffix;
                // jazzbox
                case 40:
                    return "Jazzbox " + modelNumberSuffix;
                case 41:
                    return "Jazzbox " + modelNumberSuffix;
                case 42:
                    return "Jazzbox " + modelNumberSuffix;
                case 43:
                    return "Jazzbox " + modelNumberSuffix;
                case 44:
                    return "Jazzbox " + modelNumberSuffix;
                // acoustic
                case 45:
                    return "Acoustic " + modelNumberSuffix;
                case 46:
                    return "Acoustic " + modelNumberSuffix;
                case 47:
                    return "Acoustic " + modelNumberSuffix;
                case 48:
                    return "Acoustic " + modelNumberSuffix;
                case 49:
                    return "Acoustic " + modelNumberSuffix;
                // reso
                case 50:
                    return "Reso " + modelNumberSuffix;
                case 51:
                    return "Reso " + modelNumberSuffix;
                case 52:
                    return "Reso " + modelNumberSuffix;
                case 53:
                    return "Reso " + modelNumberSuffix;
                case 54:
                    return "Reso " + modelNumberSuffix;
                // custom 2
                case 55:
                    return "Custom 2-" + modelNumberSuffix;
                case 56:
                    return "Custom 2-" + modelNumberSuffix;
                case 57:
                    return "Custom 2-" + modelNumberSuffix;
                case 58:
                    return "Custom 2-" + modelNumberSuffix;
                case 59:
                    return "Custom 2-" + modelNumberSuffix;
                // Any rounded value outside 0 to 59 gives "Error".
                default:
                    return "Error";
            }
        }

        private static string particleVerbConditionStringForValue(float value)
        {
            // Rounds half away from zero, then maps 0, 1 and 2 to three conditions; anything else
            // gives "Error".
            int roundedIntVal = (int)(value < 0 ? value - 0.5 : value + 0.5);
            switch (roundedIntVal)
            {
                case 0:
                    return "Stable";
                case 1:
                    return "Critical";
                case 2:
                    return "Hazard";
                default:
                    return "Error";
            }
        }

        private static string smartHarmonyKeyStringForValue(float value)
        {
            // Twelve keys from A at 0 up by semitones to G# at 11; a value that rounds outside 0
            // to 11 gives "Error".
            int roundedIntVal = (int)(value < 0 ? value - 0.5 : value + 0.5);
            switch (roundedIntVal)
            {
                case 0:
                    return "A";
                case 1:
                    return "A#";
                case 2:
                    return "B";
                case 3:
                    return "C";
                case 4:
                    return "C#";
                case 5:
                    return "D";
                case 6:
                    return "D#";
                case 7:
                    return "E";
                case 8:
                    return "F";
                case 9:
                    return "F#";
                case 10:
                    return "G";
                case 11:
                    return "G#";
                default:
                    return "Error";
            }
        }

        private static string smartHarmonyShiftStringForValue(float value)
        {
            // Symmetric range from -8 to 8 with Unison at 0. Rounding half away from zero keeps
            // negatives symmetric: -1.5 gives -2 and "Third Down".
            int roundedIntVal = (int)(value < 0 ? value - 0.5 : value + 0.5);
            switch (roundedIntVal)
            {
                case -8:
                    return "Ninth Down";
                case -7:
                    return "Eighth Down";
                case -6:
                    return "Seventh Down";
                case -5:
                    return "Sixth Down";
                case -4:
                    return "Fifth Down";
                case -3:
                    return "Fourth Down";
                case -2:
                    return "Third Down";
                case -1:
                    return "Second Down";
                case 0:
                    return "Unison";
                case 1:
                    return "Second Up";
                case 2:
                    return "Third Up";
                case 3:
                    return "Fourth Up";
                case 4:
                    return "Fifth Up";
                case 5:
                    return "Sixth Up";
                case 6:
                    return "Seventh Up";
                case 7:
                    return "Eighth Up";
                case 8:
                    return "Ninth Up";
                default:
                    return "Error";
            }
        }

        private static string smartHarmonyScaleStringForValue(float value)
        {
            // Eight scales at 0 to 7; anything else gives "Error".
            int roundedIntVal = (int)(value < 0 ? value - 0.5 : value + 0.5);
            switch (roundedIntVal)
            {
                case 0:
                    return "Diatonic Major";
                case 1:
                    return "Natural Minor";
                case 2:
                    return "Pentatonic Major";
                case 3:
                    return "Pentatonic Minor";
                case 4:
                    return "Harmonic Minor";
                case 5:
                    return "Melodic Minor";
                case 6:
                    return "Whole Tone";
                case 7:
                    return "Whole Diminished";
                default:
                    return "Error";
            }
        }

        private static string firehawk1500SpeakerModeStringForValue(float value)
        {
            // Three modes at 0 to 2 after rounding; anything else gives "Error".
            int roundedIntVal = (int)(value < 0 ? value - 0.5 : value + 0.5);
            switch (roundedIntVal)
            {
                case 0:
                    return "Wall";
                case 1:
                    return "Floor";
                case 2:
                    return "Free Field";
                default:
                    return "Error";
            }
        }

        private static string firehawk1500LogicWidthStringForValue(float value)
        {
            // Three widths at 0 to 2 after rounding: 1.4 gives 1 and "Stereo"; anything outside
            // gives "Error".
            int roundedIntVal = (int)(value < 0 ? value - 0.5 : value + 0.5);
            switch (roundedIntVal)
            {
                case 0:
                    return "Mono";
                case 1:
                    return "Stereo";
                case 2:
                    return "Stereo Wide";
                default:
                    return "Error";
            }
        }
    }
}
