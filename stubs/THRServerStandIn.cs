// Stand-in for the maker's server, which collects wireless-transmitter update records and handles user logins.
// A record sent to it is appended as one JSON line to <ApplicationData>/<app data folder>/WirelessDeviceUpdateData.jsonl
// and answered with success; login always answers "not logged in".
using System;
using System.Collections.Generic;
using System.IO;
using MainApplication.AppSpecific;
using Newtonsoft.Json;

namespace Stubs
{
    public class THRServerStandIn
    {
        public static string recordsFilePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppSpecificUtils.getAppDataFolderName(), "WirelessDeviceUpdateData.jsonl");
        }

        public int getLoginStatus()
        {
            return (int)LoginStatus.loginStatusNoLogin;
        }

        public EngineInterfaceError sendWirelessDeviceUpdateData(Dictionary<string, object> record)
        {
            if (record == null)
                return EngineInterfaceError.invalidParameter;

            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(recordsFilePath()));
                File.AppendAllText(recordsFilePath(), JsonConvert.SerializeObject(record) + Environment.NewLine);
            }
            catch (IOException)
            {
                return EngineInterfaceError.noNetwork;
            }

            return EngineInterfaceError.success;
        }
    }
}
