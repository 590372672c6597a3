/*
 * Tests how AppProperties reads its properties file. A value of the wrong JSON type or a missing
 * key must give the default. An empty or null file must give all defaults. Values that are set and
 * saved must come back in a new instance. Each test writes to the real properties file path and
 * then builds a new instance through load, so that the file is read again.
 */
using System;
using System.IO;
using MainApplication.WindowsCommon.App;
using Xunit;

namespace THRRemote.Tests
{
    public class AppPropertiesTests
    {
        // a new AppProperties loads the file as the app does at start (the singleton has loaded already)
        private static AppProperties load()
        {
            // Passing true for nonPublic lets Activator reach the non-public parameterless
            // constructor, and each call returns a separate instance.
            return (AppProperties)Activator.CreateInstance(typeof(AppProperties), true);
        }

        [Fact]
        public void fallsBackToTheDefaultForAMissingOrWronglyTypedValue()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(AppProperties.getPropertiesFilePath()));
            // The warn flag holds a string where a bool belongs, the device ID is an integer, and
            // the firmware offer key is left out entirely.
            File.WriteAllText(AppProperties.getPropertiesFilePath(), "{ \"appPropertyKeyWarnOfTweakReassign\": \"no\", \"appPropertyKeyLastConnectedDeviceID\": 2359300 }");

            AppProperties properties = load();

            // The string "no" is not taken as a bool, so the default true comes back. The missing
            // firmware key also gives true, while the integer device ID survives unchanged.
            Assert.Equal(true, properties.getAppProperty(AppProperties.appPropertyKeyWarnOfTweakReassign));
            Assert.Equal(true, properties.getAppProperty(AppProperties.appPropertyKeyOfferFirmwareUpdate));
            Assert.Equal(2359300, properties.getAppProperty(AppProperties.appPropertyKeyLastConnectedDeviceID));
        }

        // e.g. a save that was cut off
        [Theory]
        [InlineData("")]
        [InlineData("null")]
        public void startsFromTheDefaultsWhenTheFileHoldsNoDictionary(string fileText)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(AppProperties.getPropertiesFilePath()));
            // Both inline texts parse to no dictionary at all: one is an empty file and the other
            // is a JSON null.
            File.WriteAllText(AppProperties.getPropertiesFilePath(), fileText);

            Assert.Equal(true, load().getAppProperty(AppProperties.appPropertyKeyOfferFirmwareUpdate));
        }

        [Fact]
        public void keepsWhatWasSaved()
        {
            AppProperties properties = load();
            properties.setAppProperty(AppProperties.appPropertyKeyAcceptedEULAAgreement2024, true);
            properties.setAppProperty(AppProperties.appPropertyLastUpdateWirelessReceiverUniqueID, "RX0001");
            properties.setAppProperty(AppProperties.appPropertyKeyLastWindowPositionX, 120.0);
            // The three values cover a bool, a string and a double. Saving writes the file that
            // the next load reads back.
            properties.savePropertiesToDisk();

            AppProperties reloaded = load();

            Assert.Equal(true, reloaded.getAppProperty(AppProperties.appPropertyKeyAcceptedEULAAgreement2024));
            Assert.Equal("RX0001", reloaded.getAppProperty(AppProperties.appPropertyLastUpdateWirelessReceiverUniqueID));
            Assert.Equal(120.0, reloaded.getAppProperty(AppProperties.appPropertyKeyLastWindowPositionX));
        }
    }
}
