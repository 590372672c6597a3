using System.Collections.Generic;
using System.IO;
using System.Threading;
using MainApplication.WindowsCommon.Utilities;
using Newtonsoft.Json.Linq;
using Stubs;
using WindowsCommon.EngineInterface;
using Xunit;

namespace THRRemote.Tests
{
    public class EngineTests
    {
        /// <summary>
        /// Cached once; startEngine re-runs initialize and start on this same instance for each
        /// test.
        /// </summary>
        private static ParamValueServer engine = ParamValueServer.Instance;

        [Fact]
        public void aRegisteredContainerGetsItsFirstValuesAndIsToldOfAnothersSet()
        {
            TestEnvironment.startEngine(model: "none");
            var knob = new RecordingContainer(("THRGroupAmp", "Gain"));
            var otherKnob = new RecordingContainer(("THRGroupAmp", "Gain"));

            engine.register(knob);
            engine.register(otherKnob);
            engine.setFloatParamValue("THRGroupAmp", "Gain", 0.75f);
            engine.unregisterContainer(knob);
            engine.unregisterContainer(otherKnob);

            // Registration calls processPostRegistration and then updateValuesFromEngine, in that
            // order; the set adds only a received entry, no further call.
            Assert.Equal(new List<string> { "processPostRegistration", "updateValuesFromEngine" }, knob.calls);
            // The third item is false because the value was set from code, not reported by the
            // amp.
            Assert.Equal(("Gain", (object)0.75f, false), Assert.Single(knob.received));
            Assert.Equal(("Gain", (object)0.75f, false), Assert.Single(otherKnob.received));
            Assert.Equal(0.75f, engine.getEngineValue("THRGroupAmp", "Gain", 0f));
        }

        [Fact]
        public void theAmpsTunerStateReachesObserversAsDeviceTriggered()
        {
            TestEnvironment.startEngine();
            var editor = new RecordingContainer(("systemState", "tunerModeActiveState"));
            engine.register(editor);

            THRAmpStandIn.attached.setTunerActive(true);
            engine.unregisterContainer(editor);

            Assert.Equal(("tunerModeActiveState", (object)true, true), Assert.Single(editor.received));
            Assert.True(EngineInterfaceUtils.tunerModeIsActive());
        }

        [Fact]
        public void startWithAnAmpSyncsConnectsAndNotesTheDevice()
        {
            var mainWindow = new RecordingContainer(("systemState", "deviceSyncStarted"), ("systemState", "syncingDevicePresets"),
                ("systemState", "deviceSyncCompleted"), ("systemState", "engineInterfaceConnectedToDevice"));
            // Registered before startEngine so it sees the whole startup, during which
            // startEngine's own temporary observer asks for the connection.
            engine.register(mainWindow);
            TestEnvironment.startEngine(model: "2359300");
            engine.unregisterContainer(mainWindow);

            // The four notices must arrive in exactly this order, and deviceSyncStarted carries
            // the model number as its value.
            Assert.Equal(new List<string> { "deviceSyncStarted", "syncingDevicePresets", "deviceSyncCompleted", "engineInterfaceConnectedToDevice" }, mainWindow.paramIDsReceived());
            Assert.Equal(2359300, mainWindow.valuesOf("deviceSyncStarted")[0]);
            Assert.True(mainWindow.connectedAtSyncCompleted); // MainContainer, built then, picks the editor of the connected model
            Assert.True(EngineInterfaceUtils.isConnectedToDevice());
            Assert.Equal(2359300, EngineInterfaceUtils.getConnectedDeviceID());
            Assert.Equal("THRTM_AmpREI7075K", engine.getStringParamValue("THRGroupAmp", "graphSlot_AssetEngineID"));

            // ApplicationData is redirected on Linux to this run's temp folder, so the file read
            // here was written by this run.
            string deviceConnectionPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "Ralleria", "THR Remote", "deviceConnection.json");
            Assert.Equal(2359300, (int)JObject.Parse(File.ReadAllText(deviceConnectionPath))["lastDeviceID"]);

            // A fresh initialize without start still reports the last device, so the ID outlives
            // the live connection.
            engine.initialize();
            Assert.Equal(2359300, EngineInterfaceUtils.getLastConnectedDeviceID());
        }

        [Fact]
        public void startWithoutAnAmpCompletesOffline()
        {
            // activeDeviceAvailable is watched only to show it never arrives without an amp.
            var mainWindow = new RecordingContainer(("systemState", "activeDeviceAvailable"), ("systemState", "deviceOfflineSyncCompleted"));
            engine.register(mainWindow);
            TestEnvironment.startEngine(model: "none");
            engine.unregisterContainer(mainWindow);

            Assert.Equal(new List<string> { "deviceOfflineSyncCompleted" }, mainWindow.paramIDsReceived());
            Assert.False(EngineInterfaceUtils.isConnectedToDevice());
        }

        [Fact]
        public void restartDeviceCommunicationDisconnectsAndReconnects()
        {
            TestEnvironment.startEngine();
            var editor = new RecordingContainer(("systemState", "engineInterfaceConnectedToDevice"));
            engine.register(editor);

            // MainContainer restarts from a thread of its own
            EngineInterfaceError error = EngineInterfaceError.unknownGeneral;
            // error starts as unknownGeneral, so the success assertion fails if the thread never
            // assigns it; Join waits until the call has returned.
            var thread = new Thread(() => error = engine.setStringParamValue("deviceCommand", "restartDeviceCommunication", ""));
            thread.Start();
            thread.Join();
            engine.unregisterContainer(editor);

            Assert.Equal(EngineInterfaceError.success, error);
            // The editor sees a disconnect and then a reconnect, and nothing else for this
            // parameter.
            Assert.Equal(new List<object> { false, true }, editor.valuesOf("engineInterfaceConnectedToDevice"));
            Assert.True(EngineInterfaceUtils.isConnectedToDevice());
        }

        [Fact]
        public void theServerStandInRecordsWirelessUpdateDataAndAnswersSuccess()
        {
            TestEnvironment.startEngine();
            var record = new Dictionary<string, object> { { "sendWirelessDeviceUpdateDataToServer_transmitterPostUpdateVersion", "1.06.0" } };

            EngineInterfaceError error = engine.setDictionaryParamValue("cloud", "sendWirelessDeviceUpdateDataToServer", record);

            Assert.Equal(EngineInterfaceError.success, error);
            // The records file is read as one JSON object per line, and the last line must hold
            // the value just sent.
            string[] lines = File.ReadAllLines(THRServerStandIn.recordsFilePath());
            Assert.Equal("1.06.0", (string)JObject.Parse(lines[lines.Length - 1])["sendWirelessDeviceUpdateDataToServer_transmitterPostUpdateVersion"]);
            // The call succeeds while the login status is still no login.
            Assert.Equal(LoginStatus.loginStatusNoLogin, EngineInterfaceUtils.getLoginStatus());
        }
    }
}
