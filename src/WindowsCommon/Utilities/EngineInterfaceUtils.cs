/*
 * Static read helpers over ParamValueServer.Instance that fetch fixed parameters from the
 * systemState and cloud groups and return typed results. Most are direct getter calls. The others
 * derive a value: they compare firmware versions, parse a MIDI ID string, unpack dictionary
 * entries into tuples, or map integer codes to TransportType and LoginStatus. The tuple helpers
 * return all-empty strings unless every expected key is present and every value is a string.
 */
using System;
using System.Collections.Generic;
using WindowsCommon.EngineInterface;

namespace MainApplication.WindowsCommon.Utilities
{
    class EngineInterfaceUtils
    {
        /// <summary>
        /// Reads the systemState connection flag; MainWindow uses it to choose between the live
        /// device ID and the stored one.
        /// </summary>
        public static bool isConnectedToDevice()
        {
            return ParamValueServer.Instance.getBoolParamValue("systemState", "engineInterfaceConnectedToDevice");
        }

        public static int getConnectedDeviceID()
        {
            return ParamValueServer.Instance.getIntParamValue("systemState", "currentDeviceID");
        }
        /// <summary>
        /// Reads the engine's lastConnectedDeviceID parameter, which is separate from the
        /// AppProperties value that MainWindow restores from disk.
        /// </summary>
        public static int getLastConnectedDeviceID()
        {
            return ParamValueServer.Instance.getIntParamValue("systemState", "lastConnectedDeviceID");
        }
        public static string getConnectedDeviceName()
        {
            return ParamValueServer.Instance.getStringParamValue("systemState", "currentDeviceName");
        }

        public static string getConnectedDeviceFlashFirmwareVersionString()
        {
            return ParamValueServer.Instance.getStringParamValue("systemState", "currentDeviceFlashFirmwareVersionString");
        }
        public static int getConnectedDeviceFlashFirmwareVersion()
        {
            return ParamValueServer.Instance.getIntParamValue("systemState", "currentDeviceFlashFirmwareVersion");
        }
        public static int getLatestAvailableFlashFirmwareVersion()
        { 
            return ParamValueServer.Instance.getIntParamValue("systemState", "currentDevice_LatestAvailableFlashFirmwareVersion");
        }
        public static bool isFlashUpdateAvailable() 
        {
            // The comparison is strict: latest 5 against installed 4 gives true, while equal
            // versions give false.
            return getLatestAvailableFlashFirmwareVersion() > getConnectedDeviceFlashFirmwareVersion();
        }

        public static string getConnectedDeviceUSBFirmwareVersionString()
        {
            return ParamValueServer.Instance.getStringParamValue("systemState", "currentDeviceUSBFirmwareVersionString");
        }
        public static int getConnectedDeviceUSBFirmwareVersion()
        {
            return ParamValueServer.Instance.getIntParamValue("systemState", "currentDeviceUSBFirmwareVersion");
        }
        public static int getLatestAvailableUSBFirmwareVersion() 
        {
            return ParamValueServer.Instance.getIntParamValue("systemState", "currentDevice_LatestAvailableUSBFirmwareVersion");
        }
        public static bool isUSBUpdateAvailable()
        {
            // Same strict comparison as isFlashUpdateAvailable, applied to the USB firmware
            // numbers.
            return getLatestAvailableUSBFirmwareVersion() > getConnectedDeviceUSBFirmwareVersion();
        }

        public static bool firmwareUpdateInProcess() 
        {
            // Any positive firmwareUpdateState counts as in progress; zero and negative values do
            // not.
            return ParamValueServer.Instance.getIntParamValue("systemState", "firmwareUpdateState") > 0;
        }

        public static int getWirelessAccessoryMidiID()
        {
            // The ID is read as a string and parsed here.
            string midiIDString = ParamValueServer.Instance.getStringParamValue("systemState", "wirelessAccessoryMidiID");

            int midiID = 0;

            // A numeric string such as "12" yields 12, while null, empty or non-numeric text
            // yields 0, so a genuine ID of 0 cannot be told apart from a failed parse.
            if (Int32.TryParse(midiIDString, out midiID) == true)
            {
                return midiID;
            }

            return 0;
        }

        public static string getWirelessAccessoryVersionString()
        {
            return ParamValueServer.Instance.getStringParamValue("systemState", "wirelessAccessoryVersionString");
        }

        /// <summary>
        /// Reads the wireless dictionary once and copies five string fields out of it.
        /// </summary>
        public static (string, string, string, string, string) getWirelessAccessoryData()
        {
            Dictionary<string, object> dataDict = ParamValueServer.Instance.getDictionaryParamValue("systemState", "wirelessTransmitterAndReceiverData");

            // All five keys must be present. If any is missing, the indexer lookups are skipped
            // and five empty strings are returned, so a KeyNotFoundException cannot occur.
            if (dataDict.ContainsKey("wirelessTransmitterAndReceiverData_ReceiverUniqueID") == true &&
                dataDict.ContainsKey("wirelessTransmitterAndReceiverData_TransmitterUniqueID") == true &&
                dataDict.ContainsKey("wirelessTransmitterAndReceiverData_TransmitterMidiID") == true &&
                dataDict.ContainsKey("wirelessTransmitterAndReceiverData_TransmitterVersion") == true &&
                dataDict.ContainsKey("wirelessTransmitterAndReceiverData_TransmitterVersionInt") == true)
            { 
                object receiverUniqueIDObj = dataDict["wirelessTransmitterAndReceiverData_ReceiverUniqueID"];
                object transmitterUniqueIDObj = dataDict["wirelessTransmitterAndReceiverData_TransmitterUniqueID"];
                object transmitterMidiIDObj = dataDict["wirelessTransmitterAndReceiverData_TransmitterMidiID"];
                object transmitterVersionObj = dataDict["wirelessTransmitterAndReceiverData_TransmitterVersion"];
                object transmitterVersionIntObj = dataDict["wirelessTransmitterAndReceiverData_TransmitterVersionInt"];

                // Each value must also be a string, including the integer version, which is
                // returned as text; a value of any other type makes the whole result empty.
                if (receiverUniqueIDObj is string &&
                    transmitterUniqueIDObj is string &&
                    transmitterMidiIDObj is string &&
                    transmitterVersionObj is string &&
                    transmitterVersionIntObj is string)
                { 

                    // Tuple order: receiver ID, transmitter ID, transmitter MIDI ID, version
                    // string, integer version as text.
                    return (receiverUniqueIDObj as string, transmitterUniqueIDObj as string, transmitterMidiIDObj as string, transmitterVersionObj as string, transmitterVersionIntObj as string);
                }
            }

            return ("", "", "", "", "");
        }

        public static (string, string, string, string, string, string) getPreAndPostUpdateWirelessAccessoryData()
        {
            Dictionary<string, object> dataDict = ParamValueServer.Instance.getDictionaryParamValue("systemState", "preAndPostUpdateWirelessTransmitterAndReceiverData");

            // Same all-or-nothing rule as getWirelessAccessoryData, with six keys that add the
            // parent device MIDI ID and the versions from before and after an update.
            if (dataDict.ContainsKey("preAndPostUpdateWirelessTransmitterAndReceiverData_ReceiverUniqueID") == true &&
                dataDict.ContainsKey("preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterUniqueID") == true &&
                dataDict.ContainsKey("preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterMidiID") == true &&
                dataDict.ContainsKey("preAndPostUpdateWirelessTransmitterAndReceiverData_ParentDeviceMidiID") == true &&
                dataDict.ContainsKey("preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterPreUpdateVersion") == true &&
                dataDict.ContainsKey("preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterPostUpdateVersion") == true)
            {
                object receiverUniqueIDObj = dataDict["preAndPostUpdateWirelessTransmitterAndReceiverData_ReceiverUniqueID"];
                object transmitterUniqueIDObj = dataDict["preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterUniqueID"];
                object transmitterMidiIDObj = dataDict["preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterMidiID"];
                object parentDeviceMidiIDObj = dataDict["preAndPostUpdateWirelessTransmitterAndReceiverData_ParentDeviceMidiID"];
                object transmitterPreUpdateVersionObj = dataDict["preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterPreUpdateVersion"];
                object transmitterPostUpdateVersionObj = dataDict["preAndPostUpdateWirelessTransmitterAndReceiverData_TransmitterPostUpdateVersion"];

                if (receiverUniqueIDObj is string &&
                    transmitterUniqueIDObj is string &&
                    transmitterMidiIDObj is string &&
                    parentDeviceMidiIDObj is string &&
                    transmitterPreUpdateVersionObj is string &&
                    transmitterPostUpdateVersionObj is string)
                {

                    // Tuple order: receiver ID, transmitter ID, transmitter MIDI ID, parent device
                    // MIDI ID, pre-update version, post-update version.
                    return (receiverUniqueIDObj as string, transmitterUniqueIDObj as string, transmitterMidiIDObj as string, parentDeviceMidiIDObj as string, transmitterPreUpdateVersionObj as string, transmitterPostUpdateVersionObj as string);
                }
            }

            return ("", "", "", "", "", "");
        }

        public static TransportType getDeviceConnectionTransportType()
        {
            int transportType = ParamValueServer.Instance.getIntParamValue("systemState", "deviceConnectionTransportType");

            // Codes 0 to 4 map to USB, Wi-Fi, Bluetooth, Bluetooth LE and Ethernet; any other
            // value, such as 5 or -1, falls through to none.
            switch (transportType)
            { 
                case 0:
                    return TransportType.uSB;
                case 1:
                    return TransportType.wiFi;
                case 2:
                    return TransportType.bluetooth;
                case 3:
                    return TransportType.bluetoothLE;
                case 4:
                    return TransportType.ethernet;
            }

            return TransportType.none;
        }

        public static LoginStatus getLoginStatus()
        {
            int loginStatus = ParamValueServer.Instance.getIntParamValue("cloud", "loginStatus");

            // 1 means logged in and 2 means logging in; 0 and every other code map to no login.
            switch (loginStatus)
            { 
                case 1:
                    return LoginStatus.loginStatusLoggedIn;

                case 2:
                    return LoginStatus.loginStatusLoggingIn;

                default:
                    return LoginStatus.loginStatusNoLogin;
            }
        }

        public static string getCurrentUserName()
        {
            // Read from the cloud group, not from systemState.
            return ParamValueServer.Instance.getStringParamValue("cloud", "loggedInUserName");
        }

        public static bool tunerModeIsActive()
        {
            return ParamValueServer.Instance.getBoolParamValue("systemState", "tunerModeActiveState");
        }
    }
}
