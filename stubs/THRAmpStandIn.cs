// Stand-in for the THR amp attached over USB (the real app reaches it through the maker's engine library).
// A simulated amp: model, name, firmware versions, tuner state, the current settings of every group, five presets
// and an optional wireless transmitter. ParamValueServer reads its state when it syncs and hands it what the views set;
// the amp reports its own changes (the tuner, the echo's Time after a tap tempo) through ParamValueServer.deviceValueChanged.
// A tapped tempo (systemState/tempo, ms) sets the echo's Time: Time's engine range 0..1 spans the tap's 0..1000 ms.
// Settings by environment variable, read when ParamValueServer.initialize() attaches the amp:
//   THR_STANDIN_MODEL        2359298 THR (default), 2359299 THR Acoustic, 2359300 THR TM, none: no amp attached
//   THR_STANDIN_FIRMWARE     flash firmware version (int); default the version bundled for the model
//   THR_STANDIN_TRANSMITTER  <SELRIRIOModel id>:<firmware int>[:critical|:unreadable]; default no transmitter;
//                            unreadable: attached, but its data reads empty until updateTransmitter (the rescue update)
using System;
using System.Collections.Generic;
using System.Linq;
using MainApplication.AppSpecific;
using MainApplication.WindowsCommon.Data;
using MainApplication.WindowsCommon.EngineInterface.DataModel.API_V3;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.DataModel;

namespace Stubs
{
    public class THRAmpStandIn
    {
        public const int numPresets = 5;

        // a preset: name and settings, groupID -> paramID -> value
        public class Preset
        {
            public string name;
            public Dictionary<string, Dictionary<string, object>> settings;
        }

        // the amp plugged in now; null when none
        public static THRAmpStandIn attached;

        public readonly int modelID;
        private readonly object ampLock = new object();
        private int flashFirmwareVersion;
        private int usbFirmwareVersion = 0x01000000;
        private bool tunerActive;
        private bool autoPowerOff = true;
        private Dictionary<string, Dictionary<string, object>> settings; // made at the first sync, when the data model is loaded
        private List<Preset> presets;
        private int activePresetIndex;
        private bool presetIsEdited;
        private int transmitterModel = -1; // SELRIRIOModel; -1: no transmitter
        private int transmitterFirmware;
        private bool transmitterNeedsCriticalUpdate;
        private bool transmitterUnreadable;
        private Dictionary<string, object> preAndPostUpdateTransmitterData = new Dictionary<string, object>();

        private THRAmpStandIn(int modelID, int flashFirmwareVersion)
        {
            this.modelID = modelID;
            this.flashFirmwareVersion = flashFirmwareVersion;
        }

        public static THRAmpStandIn attachFromEnvironment()
        {
            string model = Environment.GetEnvironmentVariable("THR_STANDIN_MODEL");
            string firmware = Environment.GetEnvironmentVariable("THR_STANDIN_FIRMWARE");
            string transmitter = Environment.GetEnvironmentVariable("THR_STANDIN_TRANSMITTER");

            if (model == "none")
            {
                attached = null;
                return null;
            }

            int modelID = string.IsNullOrEmpty(model) ? (int)Model.THR : int.Parse(model);
            attached = new THRAmpStandIn(modelID, string.IsNullOrEmpty(firmware) ? bundledFirmwareVersion(modelID) : int.Parse(firmware));

            if (!string.IsNullOrEmpty(transmitter))
            {
                string[] parts = transmitter.Split(':');
                attached.transmitterModel = int.Parse(parts[0]);
                attached.transmitterFirmware = int.Parse(parts[1]);
                attached.transmitterNeedsCriticalUpdate = parts.Length > 2 && parts[2] == "critical";
                attached.transmitterUnreadable = parts.Length > 2 && parts[2] == "unreadable";
            }

            return attached;
        }

        public static int bundledFirmwareVersion(int modelID)
        {
            if (modelID == (int)Model.THRA)
                return AppSpecificUtils.bundledFirmwareVersionTHRAcoustic;
            if (modelID == (int)Model.THRTM)
                return AppSpecificUtils.bundledFirmwareVersionTHRTM;
            return AppSpecificUtils.bundledFirmwareVersion;
        }

        public static int bundledTransmitterFirmwareVersion(int transmitterModel)
        {
            if (transmitterModel == (int)SELRIRIOModel.YW10T)
                return AppSpecificUtils.bundledYW10TFirmwareVersion;
            if (transmitterModel == (int)SELRIRIOModel.relayG10II)
                return AppSpecificUtils.bundledG10T2FirmwareVersion;
            return AppSpecificUtils.bundledG10TFirmwareVersion;
        }

        // 0x01500062 -> "1.50.0b"
        public static string versionString(int version)
        {
            string text = ((version >> 24) & 0xFF) + "." + ((version >> 16) & 0xFF).ToString("X2") + "." + ((version >> 8) & 0xFF);
            char letter = (char)(version & 0xFF);
            return letter >= 'a' && letter <= 'z' ? text + letter : text;
        }

        // MARK: what the engine reads when it syncs

        public List<(string groupID, string paramID, object value)> readState()
        {
            lock (ampLock)
            {
                if (settings == null)
                {
                    settings = startSettings();
                    presets = factoryPresets();
                }

                string name = modelID == (int)Model.THRA ? "THR30IIA" : modelID == (int)Model.THRTM ? "THR30IITM" : "THR30II";
                var state = new List<(string, string, object)>
                {
                    ("systemState", "currentDeviceID", modelID),
                    ("systemState", "currentDeviceName", name),
                    ("systemState", "currentDeviceFlashFirmwareVersion", flashFirmwareVersion),
                    ("systemState", "currentDeviceFlashFirmwareVersionString", versionString(flashFirmwareVersion)),
                    ("systemState", "currentDeviceUSBFirmwareVersion", usbFirmwareVersion),
                    ("systemState", "currentDeviceUSBFirmwareVersionString", versionString(usbFirmwareVersion)),
                    ("systemState", "currentDevice_LatestAvailableFlashFirmwareVersion", bundledFirmwareVersion(modelID)),
                    ("systemState", "currentDevice_LatestAvailableUSBFirmwareVersion", usbFirmwareVersion),
                    ("systemState", "firmwareUpdateState", 0),
                    ("systemState", "tunerModeActiveState", tunerActive),
                    ("systemState", "deviceConnectionTransportType", 0),
                    ("systemState", "wirelessTransmitterAndReceiverData", wirelessData()),
                    ("systemState", "preAndPostUpdateWirelessTransmitterAndReceiverData", new Dictionary<string, object>(preAndPostUpdateTransmitterData)),
                    ("systemState", "wirelessAccessoryMidiID", transmitterModel < 0 ? "" : transmitterModel.ToString()),
                    ("systemState", "wirelessAccessoryVersionString", transmitterModel < 0 ? "" : versionString(transmitterFirmware)),
                    ("systemState", "wirelessTransmitterNeedsUpdate", transmitterModel < 0 ? 0 : transmitterNeedsCriticalUpdate ? 1 : 2),
                    ("systemState", "deviceConnectionStateText", name + " connected via USB"),
                    ("systemState", "autoPowerOff", autoPowerOff),
                    ("presets", "presetNames", presetNamesDictionary()),
                    ("presets", "activePresetIndex", activePresetIndex),
                    ("presets", "presetIsEdited", presetIsEdited)
                };

                foreach (var group in settings)
                    foreach (var param in group.Value)
                        state.Add((group.Key, param.Key, param.Value));

                return state;
            }
        }

        private Dictionary<string, object> wirelessData()
        {
            var data = new Dictionary<string, object>();
            if (transmitterModel < 0 || transmitterUnreadable)
                return data;

            data["wirelessTransmitterAndReceiverData_ReceiverUniqueID"] = "RX0001";
            data["wirelessTransmitterAndReceiverData_TransmitterUniqueID"] = "TX0001";
            data["wirelessTransmitterAndReceiverData_TransmitterMidiID"] = transmitterModel.ToString();
            data["wirelessTransmitterAndReceiverData_TransmitterVersion"] = versionString(transmitterFirmware);
            data["wirelessTransmitterAndReceiverData_TransmitterVersionInt"] = transmitterFirmware.ToString();
            return data;
        }

        // MARK: settings

        // the first amp of the model's selector, its cabinet, and the first effect asset of each of its categories
        private Dictionary<string, Dictionary<string, object>> startSettings()
        {
            bool acoustic = modelID == (int)Model.THRA;
            bool tm = modelID == (int)Model.THRTM;
            var start = new Dictionary<string, Dictionary<string, object>>();

            addAsset(start, "THRGroupAmp", acoustic ? "THR10_Aco_Condenser1LE" : tm ? "THRTM_AmpREI7075K" : "THR10C_Deluxe", "graphSlot_AssetEngineID");
            if (acoustic)
            {
                start["THRGroupStereoImagerAcoustic"] = new Dictionary<string, object> { { "StereoImagerType", 0 } };
                addAsset(start, "THRGroupMic", "MIC", null);
                start["THRGroupMic"]["MicHPFEnable"] = 0;
                addAsset(start, "THRGroupVolume", "masterVolumeControls", null);
            }
            else
            {
                start["THRGroupCab"] = new Dictionary<string, object> { { "speakerSimulatorAsset", tm ? "Vintage4x12" : "British4x12" } };
                addAsset(start, "THRIIGroupVolume", "masterVolumeControlsTHR2", null);
                addSlot(start, "THRGroupGate", "NoiseGate");
            }

            addSlot(start, "THRGroupFX1Compressor", "RedComp");
            addSlot(start, "THRGroupFX2Effect", firstAssetOfCategory(tm ? "effectTMCategory" : "effectCategory"));
            addSlot(start, "THRGroupFX3EffectEcho", firstAssetOfCategory(tm ? "echoTMCategory" : "echoCategory"));
            addSlot(start, "THRGroupFX4EffectReverb", firstAssetOfCategory(acoustic ? "reverbAcousticCategory" : tm ? "reverbTMCategory" : "reverbCategory"));
            return start;
        }

        private static void addSlot(Dictionary<string, Dictionary<string, object>> start, string groupID, string assetEngineID)
        {
            addAsset(start, groupID, assetEngineID, "graphSlot_AssetEngineID");
            start[groupID]["graphSlot_EnabledState"] = true;
        }

        // the asset (under assetParamID when the group names it) and its knobs at mid-range
        private static void addAsset(Dictionary<string, Dictionary<string, object>> start, string groupID, string assetEngineID, string assetParamID)
        {
            start[groupID] = new Dictionary<string, object>();
            if (assetParamID != null)
                start[groupID][assetParamID] = assetEngineID;

            List<AssetParam> assetParams = fromDataModel(dataModel => dataModel.assetParamsForAssetEngineID(assetEngineID));
            foreach (var assetParam in assetParams ?? new List<AssetParam>())
                start[groupID][assetParam.engineID] = (assetParam.minEngineValue + assetParam.maxEngineValue) / 2;
        }

        private static string firstAssetOfCategory(string categoryID)
        {
            return fromDataModel(dataModel => dataModel.assetCategoryForAssetCategoryID(categoryID)?.assets?.FirstOrDefault()?.engineID) ?? "";
        }

        // MainWindow loads the data model between initialize() and start(); before that it finds nothing
        private static T fromDataModel<T>(Func<AppDataModel, T> lookup) where T : class
        {
            try
            {
                return lookup(AppDataModel.Instance);
            }
            catch (NullReferenceException)
            {
                return null;
            }
        }

        // returns true when this change made the current settings differ from the active preset
        public bool applySetting(string groupID, string paramID, object value)
        {
            if (groupID == "systemState" && paramID == "tempo")
                return applyTempo(Convert.ToSingle(value));

            lock (ampLock)
            {
                if (groupID == "systemState")
                {
                    if (paramID == "autoPowerOff" && value is bool)
                        autoPowerOff = (bool)value;
                    return false;
                }
                if (groupID == "presets" || groupID == "cloud")
                    return false;

                if (!settings.ContainsKey(groupID))
                    settings[groupID] = new Dictionary<string, object>();
                settings[groupID][paramID] = value;

                bool becameEdited = !presetIsEdited;
                presetIsEdited = true;
                return becameEdited;
            }
        }

        // the echo slot's current asset takes the tempo as its Time, when it has one; stored and marked edited as any setting
        private bool applyTempo(float tempoMSecs)
        {
            const string echoGroupID = "THRGroupFX3EffectEcho";
            object echoAsset = null;

            lock (ampLock)
            {
                settings?.GetValueOrDefault(echoGroupID)?.TryGetValue("graphSlot_AssetEngineID", out echoAsset);
            }

            if (!(fromDataModel(dataModel => dataModel.assetParamsForAssetEngineID(echoAsset as string))?.Any(assetParam => assetParam.engineID == "Time") ?? false))
                return false;

            float time = tempoMSecs / 1000;
            bool becameEdited = applySetting(echoGroupID, "Time", time);
            ParamValueServer.Instance.deviceValueChanged(echoGroupID, "Time", time);
            return becameEdited;
        }

        // the player presses the amp's tuner button
        public void setTunerActive(bool active)
        {
            lock (ampLock)
            {
                tunerActive = active;
            }
            ParamValueServer.Instance.deviceValueChanged("systemState", "tunerModeActiveState", active);
        }

        // MARK: presets

        private List<Preset> factoryPresets()
        {
            return Enumerable.Range(1, numPresets).Select(number => new Preset { name = "Preset " + number, settings = copy(settings) }).ToList();
        }

        private static Dictionary<string, Dictionary<string, object>> copy(Dictionary<string, Dictionary<string, object>> source)
        {
            return source.ToDictionary(group => group.Key, group => new Dictionary<string, object>(group.Value));
        }

        public Dictionary<string, object> presetNamesDictionary()
        {
            lock (ampLock)
            {
                var names = new Dictionary<string, object>();
                for (int index = 0; index < presets.Count; index++)
                    names[index.ToString()] = presets[index].name;
                return names;
            }
        }

        public int getActivePresetIndex()
        {
            lock (ampLock)
            {
                return activePresetIndex;
            }
        }

        // the preset's settings become the current ones; null when there is no such preset
        public Dictionary<string, Dictionary<string, object>> recallPreset(int index)
        {
            lock (ampLock)
            {
                if (index < 0 || index >= presets.Count)
                    return null;

                settings = copy(presets[index].settings);
                activePresetIndex = index;
                presetIsEdited = false;
                return copy(settings);
            }
        }

        public bool storePreset(int index, string name)
        {
            lock (ampLock)
            {
                if (index < 0 || index >= presets.Count)
                    return false;

                presets[index] = new Preset { name = name, settings = copy(settings) };
                activePresetIndex = index;
                presetIsEdited = false;
                return true;
            }
        }

        public List<Preset> copyPresets()
        {
            lock (ampLock)
            {
                return presets.Select(preset => new Preset { name = preset.name, settings = copy(preset.settings) }).ToList();
            }
        }

        public bool replacePresets(List<Preset> newPresets)
        {
            if (newPresets == null || newPresets.Count != numPresets || newPresets.Any(preset => preset == null || preset.name == null || preset.settings == null))
                return false;

            lock (ampLock)
            {
                presets = newPresets;
                return true;
            }
        }

        // MARK: firmware

        // the amp takes the new firmware and starts over on its factory presets
        public void flashFirmware(int version)
        {
            lock (ampLock)
            {
                flashFirmwareVersion = version;
                settings = startSettings();
                presets = factoryPresets();
                activePresetIndex = 0;
                presetIsEdited = false;
            }
        }

        // puts the bundled firmware for the given transmitter model on the attached transmitter; false when none is attached
        public bool updateTransmitter(int model)
        {
            lock (ampLock)
            {
                if (transmitterModel < 0 || !Enum.IsDefined(typeof(SELRIRIOModel), model))
                    return false;

                var before = wirelessData(); // empty while the transmitter can't be read
                transmitterModel = model;
                transmitterFirmware = bundledTransmitterFirmwareVersion(model);
                transmitterNeedsCriticalUpdate = false;
                transmitterUnreadable = false;
                var after = wirelessData();

                preAndPostUpdateTransmitterData = new Dictionary<string, object>
                {
                    { "preAndPostUpdateWirelessTransmitterAndReceiverData_ReceiverUniqueID", after["wirelessTransmitterAndReceiverData_ReceiverUniqueID"] },
                    { "preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterUniqueID", after["wirelessTransmitterAndReceiverData_TransmitterUniqueID"] },
                    { "preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterMidiID", model.ToString() },
                    { "preAndPostUpdateWirelessTransmitterAndReceiverData_ParentDeviceMidiID", modelID.ToString() },
                    { "preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterPreUpdateVersion", before.GetValueOrDefault("wirelessTransmitterAndReceiverData_TransmitterVersion", "") },
                    { "preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterPostUpdateVersion", after["wirelessTransmitterAndReceiverData_TransmitterVersion"] }
                };
                return true;
            }
        }
    }
}
