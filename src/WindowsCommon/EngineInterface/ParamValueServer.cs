/*
 * Keeps one process-wide store of engine values keyed by (groupID, paramID) and passes each change
 * to the registered observers whose getParamDefs lists that pair. A view's write enters
 * setParamValue, which stores the value and then routes it: deviceCommand pairs run a command, one
 * cloud pair goes to the server object, and other pairs go to the connected amp; observers then
 * get it with deviceTriggered false. Values from the amp enter through deviceValueChanged and
 * reach observers with deviceTriggered true. storeLock guards the value dictionary and the
 * container list, and deviceCommandLock lets one command run at a time; initialize comes before
 * start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using MainApplication;
using MainApplication.AppSpecific;
using Newtonsoft.Json;
using Stubs;
using WindowsCommon.EngineInterface.Interfaces;

namespace WindowsCommon.EngineInterface
{
    // the hub every view reads and writes engine values through; it drives the amp (stubs/THRAmpStandIn.cs)
    // and the maker's server (stubs/THRServerStandIn.cs)
    public class ParamValueServer
    {
        /// <summary>
        /// Built once when the type is first used; the constructor is private, so Instance is the
        /// only server.
        /// </summary>
        static readonly ParamValueServer _instance = new ParamValueServer();
        public static ParamValueServer Instance
        {
            get { return _instance; }
        }

        // a backup of the amp's presets, written as JSON by backupDeviceToArchiveAtPath
        private class DeviceArchive
        {
            /// <summary>
            /// restoreFromArchive refuses an archive whose modelID differs from the attached amp's.
            /// </summary>
            public int modelID;
            public List<THRAmpStandIn.Preset> presets;
        }

        private readonly object storeLock = new object();
        private readonly object deviceCommandLock = new object(); // the amp runs one command at a time
        /// <summary>
        /// Value tuples compare by content, so any two equal string pairs reach the same entry, and
        /// each write replaces the earlier value of its pair.
        /// </summary>
        private Dictionary<(string, string), object> values = new Dictionary<(string, string), object>();
        private List<ParamValueContainerInterface> containers = new List<ParamValueContainerInterface>();
        /// <summary>
        /// volatile so every thread reads the amp that initialize set; methods copy it into a local
        /// once, so the null check and the later use see the same object.
        /// </summary>
        private volatile THRAmpStandIn amp; // null: no amp attached
        private THRServerStandIn server = new THRServerStandIn();

        ParamValueServer() // private constructor
        {
        }

        // a fresh engine with the amp the stand-in settings describe
        public void initialize()
        {
            lock (storeLock)
            {
                // Only values are cleared; registered containers stay and get later changes.
                values.Clear();
            }

            amp = THRAmpStandIn.attachFromEnvironment();
            store("cloud", "loginStatus", server.getLoginStatus());

            string filePath = deviceConnectionFilePath();
            if (File.Exists(filePath))
            {
                DeviceConnection deviceConnection = JsonConvert.DeserializeObject<DeviceConnection>(File.ReadAllText(filePath));
                store("systemState", "lastConnectedDeviceID", deviceConnection.lastDeviceID);
            }
        }

        // MainWindow answers activeDeviceAvailable with connectEngineInterfaceToActiveDevice
        public void start()
        {
            // A local copy keeps the null check and the posted modelID on the same amp; with no
            // amp, the offline sync is reported as done at once.
            THRAmpStandIn device = amp;
            if (device != null)
                post("systemState", "activeDeviceAvailable", device.modelID, false);
            else
                post("systemState", "deviceOfflineSyncCompleted", true, false);
        }

        public void shutDown()
        {
            disconnect();
        }

        public void register(ParamValueContainerInterface container)
        {
            container.getParamDefs();

            lock (storeLock)
            {
                // A container registered twice stays listed once, but processPostRegistration and
                // updateValuesFromEngine run again each time.
                if (!containers.Contains(container))
                    containers.Add(container);
            }

            // Both run after the container is listed and outside the lock, so values posted from
            // these callbacks already reach it.
            container.processPostRegistration();
            container.updateValuesFromEngine();
        }

        public void unregisterContainer(ParamValueContainerInterface container)
        {
            lock (storeLock)
            {
                containers.Remove(container);
            }
        }

        public void unregisterContainer(string groupID, string paramID, string uniqueIdentifier)
        {
            lock (storeLock)
            {
                containers.RemoveAll(container => container.getUniqueIdentifier() == uniqueIdentifier);
            }
        }

        public object getEngineValue(string groupID, string paramID, object defaultValue)
        {
            lock (storeLock)
            {
                object value;
                // defaultValue comes back only when the pair was never stored; a stored null comes
                // back as null.
                return values.TryGetValue((groupID, paramID), out value) ? value : defaultValue;
            }
        }

        public bool getBoolParamValue(string groupID, string paramID)
        {
            return getEngineValue(groupID, paramID, false) is bool value && value;
        }

        public int getIntParamValue(string groupID, string paramID)
        {
            // Only a boxed int counts: a stored float 3f or long 3 gives 0.
            return getEngineValue(groupID, paramID, 0) is int value ? value : 0;
        }

        public string getStringParamValue(string groupID, string paramID)
        {
            return getEngineValue(groupID, paramID, "") as string ?? "";
        }

        public Dictionary<string, object> getDictionaryParamValue(string groupID, string paramID)
        {
            // A missing pair gives a new empty dictionary that is never stored; a present one is
            // the stored instance itself, so changing it reaches no observer.
            return getEngineValue(groupID, paramID, null) as Dictionary<string, object> ?? new Dictionary<string, object>();
        }

        public EngineInterfaceError setBoolParamValue(string groupID, string paramID, bool value)
        {
            return setParamValue(groupID, paramID, value);
        }

        public EngineInterfaceError setIntParamValue(string groupID, string paramID, int value)
        {
            return setParamValue(groupID, paramID, value);
        }

        public EngineInterfaceError setFloatParamValue(string groupID, string paramID, float value)
        {
            return setParamValue(groupID, paramID, value);
        }

        public EngineInterfaceError setStringParamValue(string groupID, string paramID, string value)
        {
            return setParamValue(groupID, paramID, value);
        }

        public EngineInterfaceError setDictionaryParamValue(string groupID, string paramID, Dictionary<string, object> value)
        {
            return setParamValue(groupID, paramID, value);
        }

        // the amp reports a value: it goes to every observer of the pair with deviceTriggered true
        internal void deviceValueChanged(string groupID, string paramID, object value)
        {
            post(groupID, paramID, value, true);
        }

        private EngineInterfaceError setParamValue(string groupID, string paramID, object value)
        {
            // The active preset index is not stored here, because recallPreset stores it only
            // after the amp accepts it; value must be a boxed int or the cast throws.
            if (groupID == "presets" && paramID == "activePresetIndex")
                return recallPreset((int)value);

            // The value is stored before dispatch, so a command that fails still leaves its
            // argument in the store.
            store(groupID, paramID, value);

            EngineInterfaceError error = EngineInterfaceError.success;
            if (groupID == "deviceCommand")
            {
                error = runDeviceCommand(paramID, value);
            }
            else if (groupID == "cloud" && paramID == "sendWirelessDeviceUpdateDataToServer")
            {
                error = server.sendWirelessDeviceUpdateData(value as Dictionary<string, object>);
            }
            else
            {
                THRAmpStandIn device = connectedAmp();
                // When applySetting reports a change, presetIsEdited true reaches observers before
                // the changed value itself does.
                if (device != null && device.applySetting(groupID, paramID, value))
                    deviceValueChanged("presets", "presetIsEdited", true);
            }

            // Sent whatever error came back, with deviceTriggered false, so observers can tell a
            // view's writes from the amp's reports.
            notifyContainers(groupID, paramID, value, false);
            return error;
        }

        private void store(string groupID, string paramID, object value)
        {
            lock (storeLock)
            {
                values[(groupID, paramID)] = value;
            }
        }

        private void post(string groupID, string paramID, object value, bool deviceTriggered)
        {
            store(groupID, paramID, value);
            // The value is stored first, so an observer that reads getEngineValue from its
            // callback sees the new value.
            notifyContainers(groupID, paramID, value, deviceTriggered);
        }

        // hands the value to every registered container that lists the pair; never while holding the lock
        private void notifyContainers(string groupID, string paramID, object value, bool deviceTriggered)
        {
            List<ParamValueContainerInterface> observers;
            lock (storeLock)
            {
                // A snapshot: callbacks may register or unregister without breaking the loop, and
                // no container code runs under storeLock.
                observers = new List<ParamValueContainerInterface>(containers);
            }

            foreach (var container in observers)
            {
                // getParamDefs is asked again for each change, so a container may change the pairs
                // it observes after registration.
                if (container.getParamDefs().Contains((groupID, paramID)))
                    container.setParamValue(groupID, paramID, value, deviceTriggered);
            }
        }

        // MARK: connection

        private THRAmpStandIn connectedAmp()
        {
            // The amp field stays set after disconnect; this flag decides whether commands and
            // settings reach it, so false after disconnect gives null.
            return getBoolParamValue("systemState", "engineInterfaceConnectedToDevice") ? amp : null;
        }

        private static string deviceConnectionFilePath()
        {
            // The file sits under the user's roaming application data folder; initialize reads it
            // and connect writes it.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Ralleria", "THR Remote", "deviceConnection.json");
        }

        private EngineInterfaceError connect()
        {
            THRAmpStandIn device = amp;
            if (device == null)
            {
                post("systemState", "deviceOfflineSyncCompleted", true, false);
                return EngineInterfaceError.unknownGeneral;
            }

            post("systemState", "deviceSyncStarted", device.modelID, false);
            post("systemState", "syncingDevicePresets", true, false);
            // Every pair the amp reports reaches observers as device-triggered before the sync is
            // declared complete.
            foreach (var (groupID, paramID, value) in device.readState())
                deviceValueChanged(groupID, paramID, value);
            // views built on deviceSyncCompleted read the connection state before they register for it
            store("systemState", "engineInterfaceConnectedToDevice", true);
            post("systemState", "deviceSyncCompleted", true, false);

            Directory.CreateDirectory(Path.GetDirectoryName(deviceConnectionFilePath()));
            File.WriteAllText(deviceConnectionFilePath(), JsonConvert.SerializeObject(new DeviceConnection { lastDeviceID = device.modelID }));

            post("systemState", "engineInterfaceConnectedToDevice", true, false);
            return EngineInterfaceError.success;
        }

        private void disconnect()
        {
            post("systemState", "engineInterfaceConnectedToDevice", false, false);
            post("systemState", "deviceConnectionStateText", "No device connected", false);
        }

        // MARK: device commands

        private EngineInterfaceError runDeviceCommand(string command, object value)
        {
            // Held for the whole command, firmware sleeps included, so a second command from
            // another thread waits. Monitor locks re-enter, so a command issued from an observer
            // callback on the same thread runs nested.
            lock (deviceCommandLock)
            {
                switch (command)
                {
                    case "connectEngineInterfaceToActiveDevice":
                        return connect();
                    case "restartDeviceCommunication":
                        disconnect();
                        return connect();
                    case "backupDeviceToArchiveAtPath":
                        return backupToArchive(value as string);
                    case "restoreDeviceWithArchiveFromPath":
                        return restoreFromArchive(value as string);
                    case "storePreset":
                        return storePreset(value as Dictionary<string, object>);
                    case "updateDeviceFirmware":
                        return updateFirmware(value as string);
                    case "updateWirelessTransmitterFirmware":
                        return updateTransmitterFirmware(value as string);
                }
            }

            // Unknown command names end here, after setParamValue has already stored their value.
            return EngineInterfaceError.unknownParamID;
        }

        // the amp's settings become those of the preset; observers reload on presetDidChange
        private EngineInterfaceError recallPreset(int index)
        {
            THRAmpStandIn device = connectedAmp();
            var presetSettings = device?.recallPreset(index);
            // Null comes either from no connected amp or from the amp's own recall; both give
            // outOfRange and leave the stored index unchanged.
            if (presetSettings == null)
                return EngineInterfaceError.outOfRange;

            post("presets", "activePresetIndex", index, false);
            foreach (var group in presetSettings)
                foreach (var param in group.Value)
                    deviceValueChanged(group.Key, param.Key, param.Value);
            deviceValueChanged("presets", "presetIsEdited", false);
            // presetDidChange goes last, after every setting of the preset is stored, so observers
            // reloading on it read the new values.
            post("systemState", "presetDidChange", index, false);
            return EngineInterfaceError.success;
        }

        // keys "index" (int) and "name" (string): the current settings become that preset
        private EngineInterfaceError storePreset(Dictionary<string, object> preset)
        {
            THRAmpStandIn device = connectedAmp();
            object index, name;
            // index must be a boxed int: a long, as JSON parsing yields, gives invalidParameter.
            if (device == null || preset == null || !preset.TryGetValue("index", out index) || !preset.TryGetValue("name", out name) || !(index is int) || !(name is string))
                return EngineInterfaceError.invalidParameter;

            // If the limit were 12, a 13-character name would be outOfRange before the amp is
            // asked; the amp's own refusal gives the same error.
            if (((string)name).Length > AppSpecificUtils.getMaxNumCharsInToneNameString() || !device.storePreset((int)index, (string)name))
                return EngineInterfaceError.outOfRange;

            // Names go out before the index, so views showing the active preset's name already
            // have the new one.
            deviceValueChanged("presets", "presetNames", device.presetNamesDictionary());
            deviceValueChanged("presets", "activePresetIndex", index);
            deviceValueChanged("presets", "presetIsEdited", false);
            return EngineInterfaceError.success;
        }

        private EngineInterfaceError backupToArchive(string path)
        {
            THRAmpStandIn device = connectedAmp();
            if (device == null || string.IsNullOrEmpty(path))
                return EngineInterfaceError.invalidParameter;

            try
            {
                // GetFullPath gives a bare file name a directory; without it GetDirectoryName
                // returns an empty string, which CreateDirectory rejects.
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                File.WriteAllText(path, JsonConvert.SerializeObject(new DeviceArchive { modelID = device.modelID, presets = device.copyPresets() }, Formatting.Indented));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return EngineInterfaceError.accessDenied;
            }

            return EngineInterfaceError.success;
        }

        // success only when the amp's presets were replaced by the archive's
        private EngineInterfaceError restoreFromArchive(string path)
        {
            THRAmpStandIn device = connectedAmp();
            if (device == null || string.IsNullOrEmpty(path))
                return EngineInterfaceError.invalidParameter;

            DeviceArchive archive;
            try
            {
                // A missing file surfaces as FileNotFoundException, an IOException, and malformed
                // text as JsonException; both map to accessDenied.
                archive = JsonConvert.DeserializeObject<DeviceArchive>(File.ReadAllText(path));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException)
            {
                return EngineInterfaceError.accessDenied;
            }

            // The JSON text null deserialises to a null archive; an archive from another model is
            // refused.
            if (archive == null || archive.modelID != device.modelID)
                return EngineInterfaceError.invalidParameter;

            // Each preset's numbers are converted back to int and float before the amp takes them;
            // a missing presets list passes null on.
            if (!device.replacePresets(archive.presets?.Select(settingsWithEngineTypes).ToList()))
                return EngineInterfaceError.invalidParameter;

            deviceValueChanged("presets", "presetNames", device.presetNamesDictionary());
            // Recalls the amp's active preset so the stored values match the restored presets; a
            // negative index recalls preset 0.
            return recallPreset(Math.Max(device.getActivePresetIndex(), 0));
        }

        // JSON numbers come back as long and double: knob values are float, the others int
        private static THRAmpStandIn.Preset settingsWithEngineTypes(THRAmpStandIn.Preset preset)
        {
            // Keys are copied to a list so writing back into group leaves the enumeration intact.
            // For example, JSON 3 arrives as long 3 and becomes int 3, and 0.5 arrives as double
            // and becomes float 0.5f, while strings and bools stay as they are; a long beyond int
            // range makes Convert.ToInt32 throw.
            foreach (var group in preset?.settings?.Values ?? Enumerable.Empty<Dictionary<string, object>>())
                foreach (var paramID in group.Keys.ToList())
                    group[paramID] = group[paramID] is long ? Convert.ToInt32(group[paramID]) : group[paramID] is double ? Convert.ToSingle(group[paramID]) : group[paramID];
            return preset;
        }

        // runs to its end in the calling thread (about half a second): call it off the UI thread
        private EngineInterfaceError updateFirmware(string version)
        {
            THRAmpStandIn device = connectedAmp();
            int newVersion;
            // version must parse as an int: "3" passes, while "1.2" posts firmwareUpdateFailed and
            // fails.
            if (device == null || !int.TryParse(version, out newVersion))
            {
                post("systemState", "firmwareUpdateFailed", true, false);
                return EngineInterfaceError.unknownGeneral;
            }

            post("systemState", "firmwareUpdateState", 1, false);
            post("systemState", "firmwareUpdateStarted", true, false);
            // The loop runs 21 steps of 5 percent from 0 to 100 at 20 ms each, about 420 ms of
            // sleeping, and sends each step to engineProgress as a float percentage.
            for (int percent = 0; percent <= 100; percent += 5)
            {
                post("systemState", "engineProgress", (float)percent, false);
                Thread.Sleep(20);
            }
            device.flashFirmware(newVersion);
            post("systemState", "firmwareUpdateCompleted", true, false);
            post("systemState", "firmwareUpdateState", 0, false);

            // the amp restarts on its new firmware
            disconnect();
            // The command's result is the reconnect's result.
            return connect();
        }

        // model: the SELRIRIOModel ID as a string; runs to its end in the calling thread
        private EngineInterfaceError updateTransmitterFirmware(string model)
        {
            THRAmpStandIn device = connectedAmp();
            int transmitterModel;
            // model parses as the enum's numeric value, e.g. "1" for relayG10II, since
            // SELRIRIOModel numbers its members from 0.
            if (device == null || !int.TryParse(model, out transmitterModel))
                return EngineInterfaceError.invalidParameter;

            post("systemState", "retrievingDeviceAccessoryInfo", true, false);
            bool updated = device.updateTransmitter(transmitterModel);
            // The accessory-info pair brackets the attempt whether or not it succeeds; on failure
            // there is no completion post and no reconnect.
            post("systemState", "deviceAccessoryInfoRetrieved", true, false);
            if (!updated)
                return EngineInterfaceError.unknownGeneral;

            post("systemState", "firmwareUpdateWirelessTransmitterUpdateCompleted", true, false);

            // the amp powers off when the transmitter is reprogrammed and comes back with it
            disconnect();
            return connect();
        }
    }
}
