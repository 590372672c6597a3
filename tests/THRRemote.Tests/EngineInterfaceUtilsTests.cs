using System.Collections.Generic;
using MainApplication.WindowsCommon.Utilities;
using WindowsCommon.EngineInterface;
using Xunit;

namespace THRRemote.Tests
{
    public class EngineInterfaceUtilsTests
    {
        [Fact]
        public void readsTheWirelessDataOfTheAmpsTransmitter()
        {
            TestEnvironment.startEngine(transmitter: "2:42991616");

            var (receiverID, transmitterID, transmitterMidiID, version, versionInt) = EngineInterfaceUtils.getWirelessAccessoryData();

            Assert.NotEqual("", receiverID);
            Assert.NotEqual("", transmitterID);
            Assert.Equal("2", transmitterMidiID);
            Assert.Equal("2.90.0", version);
            Assert.Equal("42991616", versionInt);
        }

        [Fact]
        public void refusesAnIncompleteOrWronglyTypedWirelessDictionary()
        {
            TestEnvironment.startEngine(model: "none");
            var data = new Dictionary<string, object>
            {
                { "wirelessTransmitterAndReceiverData_ReceiverUniqueID", "RX" },
                { "wirelessTransmitterAndReceiverData_TransmitterUniqueID", "TX" },
                { "wirelessTransmitterAndReceiverData_TransmitterMidiID", "0" },
                { "wirelessTransmitterAndReceiverData_TransmitterVersion", "1.06.0" }
            };
            ParamValueServer.Instance.setDictionaryParamValue("systemState", "wirelessTransmitterAndReceiverData", data);
            // The version-int key is missing, so every field comes back empty rather than partly
            // filled.
            Assert.Equal(("", "", "", "", ""), EngineInterfaceUtils.getWirelessAccessoryData());

            // All five keys now exist, but this one holds an int, and the all-empty result shows a
            // wrongly typed value is refused like a missing one.
            data["wirelessTransmitterAndReceiverData_TransmitterVersionInt"] = 17170432;
            ParamValueServer.Instance.setDictionaryParamValue("systemState", "wirelessTransmitterAndReceiverData", data);
            Assert.Equal(("", "", "", "", ""), EngineInterfaceUtils.getWirelessAccessoryData());
        }
    }
}
