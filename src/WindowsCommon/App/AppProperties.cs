/*
 * A process-wide, lock-guarded dictionary of app settings that starts from AppSpecificUtils's
 * defaults and is overlaid with the values of a JSON file in the user's application-data folder
 * when that file exists. A loaded value replaces a default only when appPropertyValueIsValid
 * accepts it, and an unreadable file leaves the defaults in place. Reads and writes share one lock
 * so worker threads, such as the firmware update's, can set values; nothing reaches disk until
 * savePropertiesToDisk writes the whole dictionary back.
 */
using MainApplication.AppSpecific;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace MainApplication.WindowsCommon.App
{
    // the app's persisted settings: <ApplicationData>/<app data folder>/<properties file>, a JSON dictionary
    class AppProperties
    {
        /// <summary>
        /// These strings are both the dictionary keys and the names in the JSON file, so a setting
        /// saved under an old name is not read by a changed key.
        /// </summary>
        public static string appPropertyKeyAcceptedEULAAgreement2024 = "appPropertyKeyAcceptedEULAAgreement2024";
        public static string appPropertyKeyDatabaseVersion = "appPropertyKeyDatabaseVersion";
        public static string appPropertyKeyLastConnectedDeviceID = "appPropertyKeyLastConnectedDeviceID";
        public static string appPropertyKeyLastModelPanelPercentageOfParentWidth = "appPropertyKeyLastModelPanelPercentageOfParentWidth";
        public static string appPropertyKeyLastParamEditorPercentOfShowingParams = "appPropertyKeyLastParamEditorPercentOfShowingParams";
        public static string appPropertyKeyLastWindowPositionX = "appPropertyKeyLastWindowPositionX";
        public static string appPropertyKeyLastWindowPositionY = "appPropertyKeyLastWindowPositionY";
        public static string appPropertyKeyLastWindowSizeX = "appPropertyKeyLastWindowSizeX";
        public static string appPropertyKeyLastWindowSizeY = "appPropertyKeyLastWindowSizeY";
        public static string appPropertyKeyOfferFirmwareUpdate = "appPropertyKeyOfferFirmwareUpdate";
        public static string appPropertyKeyUpdateFromNoPowerOffVersion = "appPropertyKeyUpdateFromNoPowerOffVersion";
        public static string appPropertyKeyWarnOfDeviceResourceOverwrite = "appPropertyKeyWarnOfDeviceResourceOverwrite";
        public static string appPropertyKeyWarnOfTweakReassign = "appPropertyKeyWarnOfTweakReassign";
        public static string appPropertyKeyWarnOfUnsavedChanges = "appPropertyKeyWarnOfUnsavedChanges";
        public static string appPropertyLastUpdateWirelessReceiverUniqueID = "appPropertyLastUpdateWirelessReceiverUniqueID";
        public static string appPropertyLastUpdateWirelessTransmitterUniqueID = "appPropertyLastUpdateWirelessTransmitterUniqueID";
        public static string appPropertyLastUpdateWirelessTransmitterMidiID = "appPropertyLastUpdateWirelessTransmitterMidiID";
        public static string appPropertyLastUpdateWirelessTransmitterPreUpdateFirmwareVersion = "appPropertyLastUpdateWirelessTransmitterPreUpdateFirmwareVersion";
        public static string appPropertyShowLibrarian = "appPropertyShowLibrarian";
        public static string appPropertyWirelessTransmitterFirmwareInstallDate = "appPropertyWirelessTransmitterFirmwareInstallDate";

        /// <summary>
        /// Created once during type initialization, which also reads the file; a read failure is
        /// logged, not thrown.
        /// </summary>
        static readonly AppProperties _instance = new AppProperties();
        public static AppProperties Instance
        {
            get { return _instance; }
        }

        private Dictionary<string, object> properties;
        private object propertiesLock = new object();

        AppProperties() // private constructor
        {
            properties = AppSpecificUtils.getDefaultAppPropertiesDictionary();

            string filePath = getPropertiesFilePath();
            if (!File.Exists(filePath))
                return;

            try
            {
                // A file holding just null deserializes to null and is treated as empty.
                var loadedProperties = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(filePath)) ?? new Dictionary<string, object>();

                foreach (var property in loadedProperties)
                {
                    // JSON integers come back as long
                    object value = property.Value is long ? Convert.ToInt32(property.Value) : property.Value;

                    // Invalid or unknown entries are skipped and keep their default; a number
                    // above Int32.MaxValue makes the conversion throw OverflowException, so the
                    // remaining entries are not read, though those already applied stay.
                    if (AppSpecificUtils.appPropertyValueIsValid(property.Key, value))
                        properties[property.Key] = value;
                }
            }
            catch (Exception e) when (e is JsonException || e is IOException || e is OverflowException)
            {
                Console.WriteLine("AppProperties: could not read " + filePath + ": " + e.Message);
            }
        }

        public static string getPropertiesFilePath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AppSpecificUtils.getAppDataFolderName(), AppSpecificUtils.getAppPropertiesFileName());
        }

        /// <summary>
        /// A key absent from the dictionary, which starts from the defaults, falls back to
        /// defaultValueForAppPropertyKey outside the lock.
        /// </summary>
        public object getAppProperty(string key)
        {
            lock (propertiesLock)
            {
                if (properties.ContainsKey(key))
                    return properties[key];
            }

            return AppSpecificUtils.defaultValueForAppPropertyKey(key);
        }

        /// <summary>
        /// Only changes memory; the value is written with all the others at the next
        /// savePropertiesToDisk.
        /// </summary>
        public void setAppProperty(string key, object value)
        {
            lock (propertiesLock)
            {
                properties[key] = value;
            }
        }

        public void savePropertiesToDisk()
        {
            string filePath = getPropertiesFilePath();
            // Creates the app data folder on the first save.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));

            lock (propertiesLock)
            {
                // Serializing under the lock writes a consistent snapshot while other threads may
                // be setting values.
                File.WriteAllText(filePath, JsonConvert.SerializeObject(properties, Formatting.Indented));
            }
        }
    }
}
