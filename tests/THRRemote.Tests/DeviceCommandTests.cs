/*
 * Drives device commands through ParamValueServer against the engine that TestEnvironment starts.
 * It covers preset store and recall, backup to an archive file and restore, a flash firmware
 * update, and a wireless transmitter update. Commands are sent as set calls on the deviceCommand
 * or presets group. Results are read back with get calls, or by a RecordingContainer registered
 * around the call, which keeps the notifications for the param IDs it names in order. Every test
 * starts the engine first, and some restart it mid-test with a given model, firmware or
 * transmitter to stand for a fresh or different amp.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MainApplication.AppSpecific;
using MainApplication.WindowsCommon.Utilities;
using WindowsCommon.EngineInterface;
using Xunit;

namespace THRRemote.Tests
{
    public class DeviceCommandTests
    {
        /// <summary>
        /// One instance is shared by all tests, and every test calls TestEnvironment.startEngine
        /// before using it.
        /// </summary>
        private static ParamValueServer engine = ParamValueServer.Instance;

        private static EngineInterfaceError storePreset(int index, string name)
        {
            // The command takes a dictionary holding the preset index and name. The returned error
            // tells whether the store was refused.
            return engine.setDictionaryParamValue("deviceCommand", "storePreset", new Dictionary<string, object> { { "index", index }, { "name", name } });
        }

        private static string tempArchivePath()
        {
            // The name is random, in the temp folder, with the app's archive extension. The file
            // is not created here, and the missing-file restore case relies on that.
            return Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + AppSpecificUtils.archiveFileExtension);
        }

        [Fact]
        public void recallSendsPresetDidChangeAndBringsBackTheStoredValues()
        {
            TestEnvironment.startEngine();
            engine.setStringParamValue("THRGroupAmp", "graphSlot_AssetEngineID", "THR10_Brit");
            engine.setFloatParamValue("THRGroupAmp", "Gain", 0.25f);
            // Preset 1 is stored as Brit with gain 0.25 before both values are changed. The
            // changes leave the preset marked as edited, which the recall must clear.
            Assert.Equal(EngineInterfaceError.success, storePreset(1, "Crunch"));
            engine.setStringParamValue("THRGroupAmp", "graphSlot_AssetEngineID", "THR10_Lead");
            engine.setFloatParamValue("THRGroupAmp", "Gain", 0.9f);
            Assert.True(engine.getBoolParamValue("presets", "presetIsEdited"));

            // Registers just before the recall, so only what the recall sends is recorded. The
            // Gain change is expected before presetDidChange.
            var editor = new RecordingContainer(("THRGroupAmp", "Gain"), ("systemState", "presetDidChange"));
            engine.register(editor);
            EngineInterfaceError error = engine.setIntParamValue("presets", "activePresetIndex", 1);
            engine.unregisterContainer(editor);

            Assert.Equal(EngineInterfaceError.success, error);
            Assert.Equal(new List<string> { "Gain", "presetDidChange" }, editor.paramIDsReceived());
            // Each recorded entry is a (paramID, value, flag) tuple. The recalled gain must arrive
            // as 0.25f with the flag true.
            Assert.Equal(("Gain", (object)0.25f, true), editor.received[0]);
            Assert.Equal("THR10_Brit", engine.getStringParamValue("THRGroupAmp", "graphSlot_AssetEngineID"));
            Assert.Equal("Crunch", engine.getDictionaryParamValue("presets", "presetNames")["1"]);
            Assert.False(engine.getBoolParamValue("presets", "presetIsEdited"));
        }

        [Fact]
        public void storePresetRefusesANameLongerThanTheAmpTakes()
        {
            TestEnvironment.startEngine();

            // The name is one character longer than getMaxNumCharsInToneNameString allows. It must
            // give outOfRange and leave preset key "0" at its default name "Preset 1", since keys
            // count from zero and default names from one.
            EngineInterfaceError error = storePreset(0, new string('x', AppSpecificUtils.getMaxNumCharsInToneNameString() + 1));

            Assert.Equal(EngineInterfaceError.outOfRange, error);
            Assert.Equal("Preset 1", engine.getDictionaryParamValue("presets", "presetNames")["0"]);
        }

        [Fact]
        public void storeBackupAndRestoreOnAFreshAmpGivesTheSamePresets()
        {
            TestEnvironment.startEngine(model: "2359299");
            engine.setIntParamValue("THRGroupMic", "MicHPFEnable", 1);
            engine.setFloatParamValue("THRGroupAmp", "Treble", 0.125f);
            storePreset(3, "Stage");
            string archivePath = tempArchivePath();
            Assert.Equal(EngineInterfaceError.success, engine.setStringParamValue("deviceCommand", "backupDeviceToArchiveAtPath", archivePath));
            var backedUpNames = engine.getDictionaryParamValue("presets", "presetNames");

            TestEnvironment.startEngine(model: "2359299");
            // The restart gives a fresh amp of the same model, with slot 3 back to "Preset 4".
            // This way the restore visibly changes something.
            Assert.Equal("Preset 4", engine.getDictionaryParamValue("presets", "presetNames")["3"]);
            EngineInterfaceError error = engine.setStringParamValue("deviceCommand", "restoreDeviceWithArchiveFromPath", archivePath);
            // Selecting preset 3 makes its restored values current, so getEngineValue reads the
            // mic and treble settings that were backed up.
            engine.setIntParamValue("presets", "activePresetIndex", 3);

            Assert.Equal(EngineInterfaceError.success, error);
            Assert.Equal(backedUpNames, engine.getDictionaryParamValue("presets", "presetNames"));
            Assert.Equal(1, engine.getEngineValue("THRGroupMic", "MicHPFEnable", null));
            Assert.Equal(0.125f, engine.getEngineValue("THRGroupAmp", "Treble", null));
        }

        [Fact]
        public void restoreOfAMissingFileOrAnotherModelsArchiveFailsAndLeavesThePresets()
        {
            // An archive from a different model is made first. The engine then restarts with the
            // default model for the presets under test.
            TestEnvironment.startEngine(model: "2359300");
            string tmArchivePath = tempArchivePath();
            engine.setStringParamValue("deviceCommand", "backupDeviceToArchiveAtPath", tmArchivePath);

            TestEnvironment.startEngine();
            storePreset(2, "Mine");
            var namesBefore = engine.getDictionaryParamValue("presets", "presetNames");

            // A fresh temp path has no file behind it, so this restore must fail.
            Assert.NotEqual(EngineInterfaceError.success, engine.setStringParamValue("deviceCommand", "restoreDeviceWithArchiveFromPath", tempArchivePath()));
            // An archive made by another model must also be refused.
            Assert.NotEqual(EngineInterfaceError.success, engine.setStringParamValue("deviceCommand", "restoreDeviceWithArchiveFromPath", tmArchivePath));

            string archivePath = tempArchivePath();
            // A new backup shows that the presets are unchanged, both in the engine and in the
            // written archive, which must still contain "Mine".
            engine.setStringParamValue("deviceCommand", "backupDeviceToArchiveAtPath", archivePath);
            Assert.Equal(namesBefore, engine.getDictionaryParamValue("presets", "presetNames"));
            Assert.Contains("\"Mine\"", File.ReadAllText(archivePath));
        }

        [Fact]
        public void aFirmwareUpdateReportsProgressAndEndsConnectedWithTheNewVersion()
        {
            // Starting at the lowest firmware version that supports updates makes an update
            // available.
            TestEnvironment.startEngine(firmware: AppSpecificUtils.minFirmwareVersionSupportingUpdate.ToString());
            Assert.True(EngineInterfaceUtils.isFlashUpdateAvailable());
            var mainContainer = new RecordingContainer(("systemState", "firmwareUpdateStarted"), ("systemState", "engineProgress"),
                ("systemState", "firmwareUpdateCompleted"), ("systemState", "engineInterfaceConnectedToDevice"));
            engine.register(mainContainer);

            EngineInterfaceError error = engine.setStringParamValue("deviceCommand", "updateDeviceFirmware", AppSpecificUtils.bundledFirmwareVersion.ToString());
            engine.unregisterContainer(mainContainer);

            Assert.Equal(EngineInterfaceError.success, error);
            // Progress must start at 0, end at 100 and never go down. The last rule is checked by
            // comparing the list with its sorted copy.
            var progress = mainContainer.valuesOf("engineProgress").Cast<float>().ToList();
            Assert.Equal(0f, progress.First());
            Assert.Equal(100f, progress.Last());
            Assert.Equal(progress.OrderBy(percent => percent), progress);
            var events = mainContainer.paramIDsReceived().Where(paramID => paramID != "engineProgress").ToList();
            // Apart from progress, the events must come in this order, with
            // engineInterfaceConnectedToDevice arriving twice after completion.
            Assert.Equal(new List<string> { "firmwareUpdateStarted", "firmwareUpdateCompleted", "engineInterfaceConnectedToDevice", "engineInterfaceConnectedToDevice" }, events);
            Assert.True(EngineInterfaceUtils.isConnectedToDevice());
            Assert.Equal(AppSpecificUtils.bundledFirmwareVersion, EngineInterfaceUtils.getConnectedDeviceFlashFirmwareVersion());
            // Once the amp reports the bundled version, no further update is offered.
            Assert.False(EngineInterfaceUtils.isFlashUpdateAvailable());
        }

        [Fact]
        public void aFirmwareUpdateFailsWithNoAmp()
        {
            // With no amp present, only firmwareUpdateFailed may arrive. The editor must receive
            // no firmwareUpdateStarted.
            TestEnvironment.startEngine(model: "none");
            var editor = new RecordingContainer(("systemState", "firmwareUpdateStarted"), ("systemState", "firmwareUpdateFailed"));
            engine.register(editor);

            EngineInterfaceError error = engine.setStringParamValue("deviceCommand", "updateDeviceFirmware", AppSpecificUtils.bundledFirmwareVersion.ToString());
            engine.unregisterContainer(editor);

            Assert.NotEqual(EngineInterfaceError.success, error);
            Assert.Equal(new List<string> { "firmwareUpdateFailed" }, editor.paramIDsReceived());
        }

        [Fact]
        public void aTransmitterUpdateLeavesTheBundledVersion()
        {
            // With this transmitter setting, wirelessTransmitterNeedsUpdate reads 1 before the
            // update.
            TestEnvironment.startEngine(transmitter: "1:16973824:critical");
            Assert.Equal(1, engine.getIntParamValue("systemState", "wirelessTransmitterNeedsUpdate"));
            var mainContainer = new RecordingContainer(("systemState", "retrievingDeviceAccessoryInfo"), ("systemState", "deviceAccessoryInfoRetrieved"),
                ("systemState", "firmwareUpdateWirelessTransmitterUpdateCompleted"));
            engine.register(mainContainer);

            EngineInterfaceError error = engine.setStringParamValue("deviceCommand", "updateWirelessTransmitterFirmware", "1");
            engine.unregisterContainer(mainContainer);

            Assert.Equal(EngineInterfaceError.success, error);
            Assert.Equal(new List<string> { "retrievingDeviceAccessoryInfo", "deviceAccessoryInfoRetrieved", "firmwareUpdateWirelessTransmitterUpdateCompleted" }, mainContainer.paramIDsReceived());
            // Item5 of the current accessory data must now equal the bundled G10T2 version as a
            // string.
            Assert.Equal(AppSpecificUtils.bundledG10T2FirmwareVersion.ToString(), EngineInterfaceUtils.getWirelessAccessoryData().Item5);
            // After the update the need-update value must read 2 instead of 1.
            Assert.Equal(2, engine.getIntParamValue("systemState", "wirelessTransmitterNeedsUpdate"));
            // The pre- and post-update data is read separately, and its Item5 is expected to be
            // "1.03.0".
            Assert.Equal("1.03.0", EngineInterfaceUtils.getPreAndPostUpdateWirelessAccessoryData().Item5);
        }
    }
}
