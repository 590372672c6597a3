/*
 * Gathers the model-specific settings and helpers: per-model firmware and file-extension
 * constants, graph editor icon names and resource URIs, knob views and knob arc settings for the
 * parameter editor, default and validation rules for stored app properties, and dialog titles,
 * filters and small WPF controls. Per-model choices go through isConnectedToTHRAcoustic and
 * isConnectedToTHRTM. Each reads the live device ID when a device is connected and otherwise the
 * last connected device ID saved in app properties, so answers can change between calls as devices
 * connect. Any ID matching neither check gets the base-model result.
 */
using MainApplication.WindowsCommon.App;
using MainApplication.WindowsCommon.Data;
using MainApplication.WindowsCommon.EngineInterface.DataModel.API_V3;
using MainApplication.WindowsCommon.GraphEditor.GraphSlot.AssetParamEditor;
using MainApplication.WindowsCommon.Utilities;
using System;
using System.Collections.Generic;
using System.Windows;


namespace MainApplication.AppSpecific
{
    /// <summary>
    /// Every member is static and the class holds no instance state.
    /// </summary>
    class AppSpecificUtils
    {
        /// <summary>
        /// Like the other fields here it is public static and not readonly, so any code can
        /// reassign it at run time.
        /// </summary>
        public static string defaultDeviceName = "THR";

        // app properties
        public static int requiredDatabaseVersion = 1;
        
        /// <summary>
        /// Firmware values are kept per model as plain ints. This class only stores them and reads
        /// none of them itself.
        /// </summary>
        public static int minFirmwareVersionSupportingUpdate            = 19923041;
        public static int minFirmwareVersionSupportingUpdateTHRAcoustic = 16777318;
        public static int minFirmwareVersionSupportingUpdateTHRTM       = 16777313;

        public static int minFirmwareVersionSupportingG10TUpdate            = 19988587;
        /// <summary>
        /// The Acoustic and TM values here repeat those of the matching update group above.
        /// </summary>
        public static int minFirmwareVersionSupportingG10TUpdateTHRAcoustic = 16777318;
        public static int minFirmwareVersionSupportingG10TUpdateTHRTM       = 16777313;

        /// <summary>
        /// Only the base model and Acoustic have an entry in this group; there is no TM value.
        /// </summary>
        public static int minFirmwareVersionSupportingAutoPowerOff            = 22020193;
        public static int minFirmwareVersionSupportingAutoPowerOffTHRAcoustic = 17825889;

        public static int bundledFirmwareVersion            = 22020194;
        public static int bundledFirmwareVersionTHRAcoustic = 17825890;
        public static int bundledFirmwareVersionTHRTM       = 16908385;

        public static int bundledG10TFirmwareVersion  = 17170432;
        public static int bundledG10T2FirmwareVersion = 33947648;
        public static int bundledYW10TFirmwareVersion = 42991616;

        public static double deviceBackupDurationSecs = 4.17;
        public static double deviceRestoreDurationSecs = 13.0;

        // file type assoc
        public static string presetFileExtension = ".thrl6p";
        /// <summary>
        /// These two fields hold the base-model extensions. The per-model ones come from
        /// getPresetFileExtension and getArchiveFileExtension, so the fields only match those
        /// methods for the base model.
        /// </summary>
        public static string archiveFileExtension = ".thrl6a";
        public static double devicePresetSyncDuration = 4.61;
        public static string preFirmwareBackupTempFolderName = "PreUpdateBackup";
        public static string preFirmwareBackupFileName = "PreFirmwareUpdateBackup";

        /// <summary>
        /// Acoustic is tested before TM. Any other model ID, including the stored default
        /// (int)Model.THR, gets the base extension. Because both checks fall back to the last
        /// connected ID, the extension still follows the most recent device while offline.
        /// </summary>
        public static string getPresetFileExtension()
        {
            if (isConnectedToTHRAcoustic())
                return ".thral6p";
            if (isConnectedToTHRTM())
                return ".thrtml6p";
            return ".thrl6p";
        }

        /// <summary>
        /// Uses the same order and fallback as getPresetFileExtension, so for a given connection
        /// state both extensions come from the same model branch.
        /// </summary>
        public static string getArchiveFileExtension()
        {
            if (isConnectedToTHRAcoustic())
                return ".thral6a";
            if (isConnectedToTHRTM())
                return ".thrtml6a";
            return ".thrl6a";
        }
        public static void initializeDataModel()
        {
            AppDataModel.Instance.initialize();
        }

        // graph editor stuff

        public static string graphEditorIconNameForCatalogIconName(string name)
        {
            // Maps a catalog icon name to the graph editor icon name by appending suffixes, with
            // one rule set for TM and another for every other model. A name with no rule in the
            // active set returns null, so callers must handle null. For example, the TM-only
            // assetDotDelayIcon yields null on a base or Acoustic device.
            if (!isConnectedToTHRTM())
            {
                // Echo and digital delay get the param-editor suffix and, unlike the other effects
                // in this branch, no retina suffix.
                if (name == AppEngineConstants.assetEchoIcon)
                    return AppEngineConstants.assetEchoIcon + AppEngineConstants.assetJustParamEditorIconNameSuffix;

                if (name == AppEngineConstants.assetDigitalDelayIcon)
                    return AppEngineConstants.assetDigitalDelayIcon + AppEngineConstants.assetJustParamEditorIconNameSuffix;

                // Modulation and reverb icons take the black suffix followed by the retina suffix,
                // in that order.
                if (name == AppEngineConstants.assetChorusIcon)
                    return AppEngineConstants.assetChorusIcon + AppEngineConstants.assetBlackIconNameSuffix + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetPhaserIcon)
                    return AppEngineConstants.assetPhaserIcon + AppEngineConstants.assetBlackIconNameSuffix + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetFlangerIcon)
                    return AppEngineConstants.assetFlangerIcon + AppEngineConstants.assetBlackIconNameSuffix + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetTremoloIcon)
                    return AppEngineConstants.assetTremoloIcon + AppEngineConstants.assetBlackIconNameSuffix + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetRoomReverbIcon)
                    return AppEngineConstants.assetRoomReverbIcon + AppEngineConstants.assetBlackIconNameSuffix + AppEngineConstants.assetForRetinaScreenSuffix;

                // Hall and plate reverb are the only names that also depend on Acoustic versus
                // base model; on Acoustic the acoustic suffix replaces the black one.
                if (name == AppEngineConstants.assetHallReverbIcon)
                {
                    if (isConnectedToTHRAcoustic())
                        return AppEngineConstants.assetHallReverbIcon + AppEngineConstants.assetAcousticIconNameSuffix + AppEngineConstants.assetForRetinaScreenSuffix;
                    else
                        return AppEngineConstants.assetHallReverbIcon + AppEngineConstants.assetBlackIconNameSuffix + AppEngineConstants.assetForRetinaScreenSuffix;
                }
                if (name == AppEngineConstants.assetPlateReverbIcon)
                {
                    if (isConnectedToTHRAcoustic())
                        return AppEngineConstants.assetPlateReverbIcon + AppEngineConstants.assetAcousticIconNameSuffix + AppEngineConstants.assetForRetinaScreenSuffix;
                    else
                        return AppEngineConstants.assetPlateReverbIcon + AppEngineConstants.assetBlackIconNameSuffix + AppEngineConstants.assetForRetinaScreenSuffix;
                }

                if (name == AppEngineConstants.assetSpringReverbIcon)
                    return AppEngineConstants.assetSpringReverbIcon + AppEngineConstants.assetBlackIconNameSuffix + AppEngineConstants.assetForRetinaScreenSuffix;


                // Cabinet names switch from the white constant to the black constant instead of
                // gaining a suffix, so the result starts with a different base name than the
                // input.
                if (name == AppEngineConstants.assetOneSpeakerCabWhite)
                    return AppEngineConstants.assetOneSpeakerCabBlack + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetTwoSpeakerCabWhite)
                    return AppEngineConstants.assetTwoSpeakerCabBlack + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetFourSpeakerCabWhite)
                    return AppEngineConstants.assetFourSpeakerCabBlack + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetBypassCabWhite)
                    return AppEngineConstants.assetBypassCabBlack + AppEngineConstants.assetForRetinaScreenSuffix;

            }
            else   // TM
            {
                // On TM, echo and digital delay pass through unchanged, with no suffix at all.
                if (name == AppEngineConstants.assetEchoIcon)
                    return AppEngineConstants.assetEchoIcon;
                if (name == AppEngineConstants.assetDigitalDelayIcon)
                    return AppEngineConstants.assetDigitalDelayIcon;

                if (name == AppEngineConstants.assetChorusIcon)
                    return AppEngineConstants.assetChorusIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetPhaserIcon)
                    return AppEngineConstants.assetPhaserIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetFlangerIcon)
                    return AppEngineConstants.assetFlangerIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetTremoloIcon)
                    return AppEngineConstants.assetTremoloIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetRoomReverbIcon)
                    return AppEngineConstants.assetRoomReverbIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetHallReverbIcon)
                    return AppEngineConstants.assetHallReverbIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetPlateReverbIcon)
                    return AppEngineConstants.assetPlateReverbIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetSpringReverbIcon)
                    return AppEngineConstants.assetSpringReverbIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                // TM keeps the white cabinet names and only adds the retina suffix.
                if (name == AppEngineConstants.assetOneSpeakerCabWhite)
                    return AppEngineConstants.assetOneSpeakerCabWhite + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetTwoSpeakerCabWhite)
                    return AppEngineConstants.assetTwoSpeakerCabWhite + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetFourSpeakerCabWhite)
                    return AppEngineConstants.assetFourSpeakerCabWhite + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetBypassCabWhite)
                    return AppEngineConstants.assetBypassCabWhite + AppEngineConstants.assetForRetinaScreenSuffix;

                // These four names are recognised only on TM; the non-TM branch has no case for
                // them.
                if (name == AppEngineConstants.assetDotDelayIcon)
                    return AppEngineConstants.assetDotDelayIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetTMDelayIcon)
                    return AppEngineConstants.assetTMDelayIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetDetuneIcon)
                    return AppEngineConstants.assetDetuneIcon + AppEngineConstants.assetForRetinaScreenSuffix;

                if (name == AppEngineConstants.assetHarmonyIcon)
                    return AppEngineConstants.assetHarmonyIcon + AppEngineConstants.assetForRetinaScreenSuffix;


            }
            



            // Reached for any name not listed in the active branch, including a null name.
            return null;
        }

        // param editor

        public static (System.Windows.Controls.UserControl knobView, KnobController knobController) createKnobForAsset(string asset)
        {
            // Picks the knob view class from the model and the asset, and returns the view with
            // the controller it owns, so the pair always belongs together. Branch order matters
            // here. Acoustic takes every asset except the audio output. TM uses KnobViewTMsys for
            // the audio output and KnobViewTM otherwise. Example: Acoustic with assetAudioOutput
            // fails the first test and both TM tests, so it gets the base KnobView.
            if (isConnectedToTHRAcoustic() && asset != AppEngineConstants.assetAudioOutput)
            {
                var knobView = new UI.KnobViewAcoustic();
                return (knobView, knobView.knobControlManager);

            }
            else if (isConnectedToTHRTM() && asset == AppEngineConstants.assetAudioOutput)
            {
                var knobView = new UI.KnobViewTMsys();
                return (knobView, knobView.knobControlManager);

            }

            else if (isConnectedToTHRTM())
            {
               var knobView = new UI.KnobViewTM();
               return (knobView, knobView.knobControlManager);
                
            }
            else
            {
                var knobView = new UI.KnobView();
                return (knobView, knobView.knobControlManager);
            }
                
        }

        /// <summary>
        /// Returns the rotation range and arc settings for a knob, using the same branch order as
        /// createKnobForAsset so each view gets its matching arc color. All four branches return 0
        /// to 270 degrees, a null snap list and the arc values (222, 314, 4, 4); only the color
        /// differs. Callers must therefore accept a null snap list.
        /// </summary>
        public static (float minRotDeg, float maxRotDeg, System.Collections.Generic.List<float> snapRotDeg, Tuple<float, float, float, float, System.Windows.Media.Color> arcDimensions) getKnobConfigurationData(string asset, string assetParam)
        {
            if (isConnectedToTHRAcoustic() && asset != AppEngineConstants.assetAudioOutput)
            {

                // FromRgb sets alpha to 255, so every arc color here is fully opaque.
                System.Windows.Media.Color arcColorAcoustic = System.Windows.Media.Color.FromRgb(245, 188, 134);
                return (0.0f, 270.0f, null, new Tuple<float, float, float, float, System.Windows.Media.Color>(222, 314, 4, 4, arcColorAcoustic));

            }
            else if (isConnectedToTHRTM() && asset == AppEngineConstants.assetAudioOutput)
            {
                System.Windows.Media.Color arcColorTMsys = System.Windows.Media.Color.FromRgb(156, 156, 157);
                return (0.0f, 270.0f, null, new Tuple<float, float, float, float, System.Windows.Media.Color>(222, 314, 4, 4, arcColorTMsys));
            }

            else if (isConnectedToTHRTM())
            {
                System.Windows.Media.Color arcColorTM = System.Windows.Media.Color.FromRgb(230, 230, 230);
                return (0.0f, 270.0f, null, new Tuple<float, float, float, float, System.Windows.Media.Color>(222, 314, 4, 4, arcColorTM));
            }

            else
            {
                System.Windows.Media.Color arcColor = System.Windows.Media.Color.FromRgb(135, 109, 73);
                return (0.0f, 270.0f, null, new Tuple<float, float, float, float, System.Windows.Media.Color>(222, 314, 4, 4, arcColor));
            }
               
        }

        // data/settings

        public static bool isConnectedToTHRAcoustic()
        {
            // A live connection takes precedence. Offline, the stored last connected ID is passed
            // through Convert.ToInt32, so it may be boxed as any numeric type. With the default
            // dictionary's (int)Model.THR stored, the result is false.
            if (EngineInterfaceUtils.isConnectedToDevice())
                return (int)Model.THRA == EngineInterfaceUtils.getConnectedDeviceID();
            else 
                return (int)Model.THRA == Convert.ToInt32(AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyLastConnectedDeviceID));
        }

        public static bool isConnectedToTHRTM()
        {
            // Uses the same rule as isConnectedToTHRAcoustic. Since both compare one ID, at most
            // one of the two checks is true at a time.
            if (EngineInterfaceUtils.isConnectedToDevice())
                return (int)Model.THRTM == EngineInterfaceUtils.getConnectedDeviceID();
            else
                return (int)Model.THRTM == Convert.ToInt32(AppProperties.Instance.getAppProperty(AppProperties.appPropertyKeyLastConnectedDeviceID));
        }

        /// <summary>
        /// Builds the first-run property set, and the boxed types matter. appPropertyValueIsValid
        /// checks the flags with is bool, the panel and window values with is double, and the
        /// device ID with is int, so each literal must keep its type. Writing 1 instead of 1.0 for
        /// the param editor height would box an int and fail the double check.
        /// </summary>
        public static Dictionary<string, object> getDefaultAppPropertiesDictionary()
        {
            var defaultDictionary = new Dictionary<string, object>();

            defaultDictionary[AppProperties.appPropertyKeyWarnOfTweakReassign] = true;
            defaultDictionary[AppProperties.appPropertyKeyWarnOfUnsavedChanges] = true;

            double modelPanelDefaultWidth = 0.5;
            defaultDictionary[AppProperties.appPropertyKeyLastModelPanelPercentageOfParentWidth] = modelPanelDefaultWidth;

            double paramEditorDefaultHeight = 1.0;
            defaultDictionary[AppProperties.appPropertyKeyLastParamEditorPercentOfShowingParams] = paramEditorDefaultHeight;

            // default window properties
            var appWindowDefaultProps = -1.0;
            // All four window keys share -1.0, the same value defaultValueForAppPropertyKey
            // returns for them.
            defaultDictionary[AppProperties.appPropertyKeyLastWindowPositionX] = appWindowDefaultProps;
            defaultDictionary[AppProperties.appPropertyKeyLastWindowPositionY] = appWindowDefaultProps;
            defaultDictionary[AppProperties.appPropertyKeyLastWindowSizeX] = appWindowDefaultProps;
            defaultDictionary[AppProperties.appPropertyKeyLastWindowSizeY] = appWindowDefaultProps;

            defaultDictionary[AppProperties.appPropertyKeyDatabaseVersion] = -1;
            // Seeds the last connected ID with the base model, so before any device has connected
            // both isConnectedTo checks return false and base-model choices apply.
            defaultDictionary[AppProperties.appPropertyKeyLastConnectedDeviceID] = (int)Model.THR;

            return defaultDictionary;
        }

        /// <summary>
        /// Returns the default value for a given preperty key.  This is used as a fallback if the app properties file has a corrupted value.
        /// </summary>
        public static object defaultValueForAppPropertyKey(string propertyKey)
        {
            // Every check returns on a match, so the order has no effect, and the change from if
            // to else if partway down changes nothing.
            // appPropertyKeyWarnOfDeviceResourceOverwrite, which appPropertyValueIsValid accepts,
            // has no case here and reaches the fallback at the end.
            if (AppProperties.appPropertyKeyWarnOfTweakReassign == propertyKey)
                return true;
            if (AppProperties.appPropertyShowLibrarian == propertyKey)
                return false;
            if (AppProperties.appPropertyKeyWarnOfUnsavedChanges == propertyKey)
                return true;
            if (AppProperties.appPropertyKeyLastModelPanelPercentageOfParentWidth == propertyKey)
                return 0.5;
            if (AppProperties.appPropertyKeyLastParamEditorPercentOfShowingParams == propertyKey)
                return 1.0;
            if (AppProperties.appPropertyKeyLastWindowPositionX == propertyKey)
                return -1.0;
            if (AppProperties.appPropertyKeyLastWindowPositionY == propertyKey)
                return -1.0;
            if (AppProperties.appPropertyKeyLastWindowSizeX == propertyKey)
                return -1.0;
            if (AppProperties.appPropertyKeyLastWindowSizeY == propertyKey)
                return -1.0;
            if (AppProperties.appPropertyKeyDatabaseVersion == propertyKey)
                return -1.0;
            if (AppProperties.appPropertyKeyAcceptedEULAAgreement2024 == propertyKey)
                return false;
            else  if (AppProperties.appPropertyKeyUpdateFromNoPowerOffVersion == propertyKey)
                return false;
            else if (AppProperties.appPropertyKeyOfferFirmwareUpdate == propertyKey)
                return true;
            else if (AppProperties.appPropertyLastUpdateWirelessReceiverUniqueID == propertyKey)
                return "";
            else if (AppProperties.appPropertyLastUpdateWirelessTransmitterUniqueID == propertyKey)
                return "";
            else if (AppProperties.appPropertyLastUpdateWirelessTransmitterMidiID == propertyKey)
                return "";
            else if (AppProperties.appPropertyLastUpdateWirelessTransmitterPreUpdateFirmwareVersion == propertyKey)
                return "";
            else if (AppProperties.appPropertyWirelessTransmitterFirmwareInstallDate == propertyKey)
                return "";
            else if (AppProperties.appPropertyKeyLastConnectedDeviceID == propertyKey)
                return (int)Model.THR;

            // An unknown key is logged and still gets true, so the caller receives a bool even
            // where a string or double would be expected.
            Console.WriteLine("AppSpecificUtils.defaultValueForAppPropertyKey: default value requested for unknown key " + propertyKey);
            return true;
        }

        /// <summary>
        /// Returns whether the new incoming property value is valid for the given key.  This is used to perform data corruption checks when loading the app properties json.
        /// </summary>
        public static bool appPropertyValueIsValid(string propertyID, object propertyValue)
        {
            // app specific property key values.

            // boolean flag properties
            if (propertyID == AppProperties.appPropertyKeyWarnOfTweakReassign
                || propertyID == AppProperties.appPropertyKeyOfferFirmwareUpdate
                || propertyID == AppProperties.appPropertyShowLibrarian
                || propertyID == AppProperties.appPropertyKeyWarnOfUnsavedChanges
                || propertyID == AppProperties.appPropertyKeyAcceptedEULAAgreement2024
                || propertyID == AppProperties.appPropertyKeyUpdateFromNoPowerOffVersion
                || propertyID == AppProperties.appPropertyKeyWarnOfDeviceResourceOverwrite)
            {
                // A value of the wrong type does not return here. It falls through the remaining
                // groups, matches none and ends at the false below. Example:
                // appPropertyKeyWarnOfUnsavedChanges holding the double 1.0 skips this return and
                // is rejected.
                if (propertyValue is bool)
                    return true;
            }

            // numerical and angle properties
            if (propertyID == AppProperties.appPropertyKeyLastModelPanelPercentageOfParentWidth
                 || propertyID == AppProperties.appPropertyKeyLastModelPanelPercentageOfParentWidth
                 || propertyID == AppProperties.appPropertyKeyLastParamEditorPercentOfShowingParams
                 || propertyID == AppProperties.appPropertyKeyLastWindowPositionX
                 || propertyID == AppProperties.appPropertyKeyLastWindowPositionY
                 || propertyID == AppProperties.appPropertyKeyLastWindowSizeX
                 || propertyID == AppProperties.appPropertyKeyLastWindowSizeY)
            {
                // is double is false for a boxed int or float, so a width stored as the int 1 is
                // rejected.
                if (propertyValue is double)
                    return true;
            }

            // string properties
            if (propertyID == AppProperties.appPropertyLastUpdateWirelessReceiverUniqueID
                || propertyID == AppProperties.appPropertyLastUpdateWirelessTransmitterUniqueID
                || propertyID == AppProperties.appPropertyLastUpdateWirelessTransmitterMidiID
                || propertyID == AppProperties.appPropertyLastUpdateWirelessTransmitterPreUpdateFirmwareVersion
                || propertyID == AppProperties.appPropertyWirelessTransmitterFirmwareInstallDate)
            {
                // An empty string passes, which is the default these keys get from
                // defaultValueForAppPropertyKey.
                if (propertyValue is string)
                    return true;
            }

            // special case for database version number to ensure its above 0 (and not be negative or NaN)
            // special case for device id number
            if (propertyID == AppProperties.appPropertyKeyDatabaseVersion)
            {
                // Only a positive int passes: 0, -1 and any double, even 1.0, are rejected.
                if (propertyValue is int && ((int)propertyValue) > 0)
                    return true;
            }
            else if (propertyID == AppProperties.appPropertyKeyLastConnectedDeviceID)
            {
                // Any int passes, with no range check against the known models.
                if (propertyValue is int)
                    return true;
            }

            // Reached for unknown keys as well as wrong types, so both get the same message and
            // both return false.
            System.Console.WriteLine("AppSpecificUtils.appPropertyValueIsValid: property value for " + propertyID + " is the wrong value type.");
            return false;
        }


        /// <summary>
        /// Returns a constant; unlike the extension and filter methods, the name does not vary with
        /// the connected model.
        /// </summary>
        public static string getAppDataFolderName()
        {
            return "THRRemote";
        }

        public static string getAppPropertiesFileName()
        {
            return "THRRemoteProperties.json";
        }


        /// <summary>
        /// Builds a fixed 117 by 20 grid holding one image: the closed artwork when isForOffState
        /// is true, the open artwork otherwise.
        /// </summary>
        public static System.Windows.Controls.Grid getDropDownViewGraphics(bool isForOffState, string identifier)
        {
            var combinedView = new System.Windows.Controls.Grid();
            combinedView.Width = 117;
            combinedView.Height = 20;
            var imageView = new System.Windows.Controls.Image();

            string uriString;
            if (isForOffState)
            {
                uriString = "pack://application:,,,/Graphics/Editor/DropDownViewClosed@2x.png";
            }
            else
            {
                uriString = "pack://application:,,,/Graphics/Editor/DropDownViewOpen@2x.png";
            }
            // Pack URIs resolve against resources compiled into the application.
            imageView.Source = new System.Windows.Media.Imaging.BitmapImage(new System.Uri(uriString));
            // UniformToFill scales the image, keeping its aspect ratio, until it covers the grid
            // in both directions.
            imageView.Stretch = System.Windows.Media.Stretch.UniformToFill;
            combinedView.Children.Add(imageView);
            return combinedView;
        }

        public static string uRIStringForAssetResourceName(string name)
        {
            return "pack://application:,,,/Graphics/AssetCatalog/AssetIcons/" + name + ".png";
        }
        /// <summary>
        /// Follows the same pattern as uRIStringForAssetResourceName, but under the model catalog
        /// sub-category icon folder.
        /// </summary>
        public static string uRIStringForModelCategoryGraphicResourceName(string name)
        {
            return "pack://application:,,,/Graphics/SignalFlowItemEditor/ModelCatalog/SubCategoryIcons/" + name + ".png";
        }



        /// <summary>
        /// A fixed 64-character limit that does not depend on the connected model.
        /// </summary>
        public static int getMaxNumCharsInToneNameString()
        {
            return 64;

        }


        public static string getDialogTitleForLoadOperation()
        {
            return "Load THR Preset";
        }

        public static string getDialogTitleForImportPresetOperation()
        {
            return "Import THR Preset";
        }

        public static string getDialogTitleForImportIROperation()
        {
            return "Import Impulse Response";
        }

        public static string getDialogTitleForRestoreOperation()
        {
            return "Restore THR";
        }

        public static string getDefaultFileNameForLoadOperation()
        {
            return "";
        }

        public static string getDefaultFileNameForRestoreOperation()
        {
            return "";
        }

        /// <summary>
        /// Uses the "description|pattern" filter form of file dialogs. The pattern matches the
        /// extension getPresetFileExtension returns for the same model.
        /// </summary>
        public static string getFilterForPresetImportOperation()
        {
            if (isConnectedToTHRAcoustic())
                return "THR Presets (.thral6p)|*.thral6p";
            if (isConnectedToTHRTM())
                return "THR Presets (.thrtml6p)|*.thrtml6p";
            return "THR Presets (.thrl6p)|*.thrl6p";
        }

        public static string getFilterForImpulseResponseOperation()
        {
            return "Impulse Responses (.wav)|*.wav";
        }

        /// <summary>
        /// The pattern matches getArchiveFileExtension for the same model, with Acoustic tested
        /// first as there.
        /// </summary>
        public static string getFilterForRestoreOperation()
        {
            if (isConnectedToTHRAcoustic())
                return "THR Remote Backups (.thral6a)|*.thral6a";
            if (isConnectedToTHRTM())
                return "THR Remote Backups (.thrtml6a)|*.thrtml6a";
            return "THR Remote Backups (.thrl6a)|*.thrl6a";
        }

        public static System.Windows.Controls.Button getDropDownViewMenuItem()
        {
            var item = new System.Windows.Controls.Button();
            // Reads Application.Current, so this only works once the WPF application object
            // exists.
            item.Style = (System.Windows.Style)System.Windows.Application.Current.Resources["SaveMenuButton"];
            item.Content = "Empty";
            item.Height = 30;
            item.Foreground = System.Windows.Media.Brushes.WhiteSmoke;
            item.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center;
            return item;

        }
    }
}
