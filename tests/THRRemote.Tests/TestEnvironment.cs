using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using WindowsCommon.EngineInterface;
using WindowsCommon.EngineInterface.Interfaces;
using Xunit;

// the engine is a singleton: tests run one after another
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace THRRemote.Tests
{
    static class TestEnvironment
    {
        // ApplicationData (XDG_CONFIG_HOME on Linux) is a fresh temp folder for the whole test run
        [ModuleInitializer]
        internal static void initialize()
        {
            // A new GUID per run keeps files from earlier runs, such as deviceConnection.json, out
            // of this one.
            string applicationData = Path.Combine(Path.GetTempPath(), "THRRemoteTests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(applicationData);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", applicationData);
        }

        // a fresh engine with a fresh stand-in amp (model "none": no amp), started as MainWindow starts it
        public static void startEngine(string model = null, string firmware = null, string transmitter = null)
        {
            // Each variable is set even when null, which removes it, so a previous test's settings
            // do not leak into this one.
            Environment.SetEnvironmentVariable("THR_STANDIN_MODEL", model);
            Environment.SetEnvironmentVariable("THR_STANDIN_FIRMWARE", firmware);
            Environment.SetEnvironmentVariable("THR_STANDIN_TRANSMITTER", transmitter);

            // This temporary observer answers activeDeviceAvailable with the connect command. It
            // is registered before initialize and start so it is in place when that notice
            // arrives, and removed afterwards.
            var mainWindow = new RecordingContainer(("systemState", "activeDeviceAvailable"));
            mainWindow.answersActiveDeviceAvailable = true;
            ParamValueServer.Instance.register(mainWindow);
            ParamValueServer.Instance.initialize();
            ParamValueServer.Instance.start();
            ParamValueServer.Instance.unregisterContainer(mainWindow);
        }
    }

    // an observer that records what the engine hands it
    class RecordingContainer : ParamValueContainerInterface
    {
        public List<(string groupID, string paramID)> paramDefs;
        public List<(string paramID, object value, bool deviceTriggered)> received = new List<(string, object, bool)>();
        public List<string> calls = new List<string>();
        public bool answersActiveDeviceAvailable; // like MainWindow, but on the engine's thread
        public bool connectedAtSyncCompleted; // what a view built on deviceSyncCompleted reads
        /// <summary>
        /// Gives each instance its own identifier even when two watch the same parameters.
        /// </summary>
        private string guid = Guid.NewGuid().ToString();

        public RecordingContainer(params (string groupID, string paramID)[] paramDefs)
        {
            this.paramDefs = paramDefs.ToList();
        }

        public List<string> paramIDsReceived()
        {
            // Locked because setParamValue may be adding entries from another thread while a test
            // reads.
            lock (received)
            {
                return received.Select(item => item.paramID).ToList();
            }
        }

        public List<object> valuesOf(string paramID)
        {
            lock (received)
            {
                return received.Where(item => item.paramID == paramID).Select(item => item.value).ToList();
            }
        }

        public List<(string groupID, string paramID)> getParamDefs() { return paramDefs; }
        public object getParamValue(string groupID, string paramID) { return null; }
        public string getUniqueIdentifier() { return guid; }
        public void processPostRegistration() { calls.Add("processPostRegistration"); }
        public void sendValuesToEngine() { }
        public void setEditState(ParamValueEditState editState) { }
        public void updateValuesFromEngine() { calls.Add("updateValuesFromEngine"); }

        public EngineInterfaceError setParamValue(string groupID, string paramID, object value, bool deviceTriggered)
        {
            lock (received)
            {
                received.Add((paramID, value, deviceTriggered));
            }

            // Captures the connection flag at the moment sync completes, as a view built then
            // would see it.
            if (paramID == "deviceSyncCompleted")
                connectedAtSyncCompleted = ParamValueServer.Instance.getBoolParamValue("systemState", "engineInterfaceConnectedToDevice");
            // The connect command is issued from inside setParamValue, on whichever thread
            // delivered the notice.
            if (answersActiveDeviceAvailable && paramID == "activeDeviceAvailable")
                ParamValueServer.Instance.setStringParamValue("deviceCommand", "connectEngineInterfaceToActiveDevice", "");
            return EngineInterfaceError.success;
        }
    }
}
