/*
 * Holds the lastDeviceID value that MainWindow reads from the saved connection JSON file.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MainApplication
{
    public class DeviceConnection
    {
        public int lastDeviceID { get; set; }
    }
}
